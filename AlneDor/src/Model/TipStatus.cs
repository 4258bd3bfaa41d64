/*
 * Names the current tip by id and date and carries a list of current message strings.
 */
using System;
using System.Collections.Generic;

namespace AlneDor.Model
{
    public class TipStatus
    {
        public string CurrentTipId { get; set; }

        public DateTime CurrentTipDate { get; set; }

        public List<string> CurrentMessages { get; set; }
    }
}
