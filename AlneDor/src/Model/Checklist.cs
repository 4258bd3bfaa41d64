/*
 * Shapes the checklist as sections and items stored in separate rows linked by sectionId; a
 * section's items list lives only in memory. Both row types drop the inherited Title and Details
 * columns and keep their text in their own lowercase fields.
 */
using AlneDor.Helpers;

namespace AlneDor.Model
{
    public class Checklist
    {
        public Checklist()
        {
        }

        public System.Collections.Generic.List<ChecklistSections> Sections { get;set;}
    }

    public class ChecklistSections : BaseModel
    {
        public bool show { get; set; }
        public string title { get;set;}
        public string iconSource { get; set;}

        /// <summary>
        /// Ignored by SQLite, so it is not saved or loaded with the section row and stays unset
        /// until a caller fills it.
        /// </summary>
        [SQLite.Ignore]
        public CustomObservableCollection<ChecklistItems> items { get; set; }

        public override string ToString() => $"[ChecklistSections: id={Id}, show={show}, title={title}, items={items}]";

        /// <summary>
        /// Details and Title are re-declared only to add Ignore, leaving these inherited columns
        /// out of the section table; the section's heading is stored in the lowercase title field.
        /// </summary>
        [SQLite.Ignore]
        public override string Details
        {
            get => base.Details;
            set => base.Details = value;
        }

        [SQLite.Ignore]
        public override string Title
        {
            get => base.Title;
            set => base.Title = value;
        }
    }

    public class ChecklistItems : BaseModel
    {
        /// <summary>
        /// Items also drop the inherited Title and Details columns; the item's wording is stored in
        /// text.
        /// </summary>
        [SQLite.Ignore]
        public override string Title { get; set; }
        [SQLite.Ignore]
        public override string Details { get; set; }
        public bool isChecked { get; set; }
        public string text { get; set; }
        public int sectionId { get; set; }
    }

    public class ChecklistHeading
    {
        public ChecklistHeading()
        {
        }

        public string Heading { get; set; }
        public string ImageSource { get; set; }
    }
}
