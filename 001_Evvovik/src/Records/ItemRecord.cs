/*
 * Holds a title, a description and an optional priority; the parameterless constructor leaves all
 * three null, and the other constructor sets them in one call.
 */
namespace Records
{
    public class ItemRecord
    {
        public ItemRecord()
        {
        }

        public ItemRecord(string title, string description, int? priority)
        {
            Title = title;
            Description = description;
            Priority = priority;
        }

        public string Title { get; set; }

        public string Description { get; set; }

        public int? Priority { get; set; }
    }
}
