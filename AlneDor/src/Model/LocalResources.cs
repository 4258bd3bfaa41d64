/*
 * Stores one downloaded resource as a database row: paths and names of its main, captioning,
 * transcript and additional files, a thumbnail path, the server path, its Type and whether the
 * file requires login. The published date is flattened into four nullable columns mirroring the
 * year, quarter, month and day fields of PublishedDate, so a row may lack any of them.
 */
using System;
using SQLite;

namespace AlneDor.Model
{
    public class LocalResources : BaseModel
    {
        public string name { get; set; }
        public string length { get; set; }
        public string LocalPathBaseName { get; set; }
        public string Filename { get; set; }
        public string LocalPath { get; set; }


        public string LocalCaptioningFilename { get; set; }
        public string LocalCaptioningPath { get; set; }

        public string LocalTranscriptFilename { get; set; }
        public string LocalTranscriptPath { get; set; }

        public string LocalAdditionalFilename { get; set; }
        public string LocalAdditionalPath { get; set; }
        public string LocalThumbnailPath { get; set; }

        public string ServerPath { get; set; }

        public string Type { get; set; }
        public bool fileRequiresLogin { get; set; }


        public int? PublishedDateYear { get; set; }
        public int? PublishedDateQuarter { get; set; }
        public int? PublishedDateMonth { get; set; }
        public int? PublishedDateDay { get; set; }
    }
}
