/*
 * Holds three strings for a cached page (a title, a source and a directory) in a mutable object
 * with plain get/set properties and no validation. It is filled either all at once through the
 * three-argument constructor or field by field after the empty one.
 */
namespace App.Caching
{
    public class PageCache
    {
        private string title;
        private string source;
        private string directory;

        /// <summary>
        /// Leaves all three fields null until their setters are called.
        /// </summary>
        public PageCache()
        {
        }

        public PageCache(string title, string source, string directory)
        {
            this.title = title;
            this.source = source;
            this.directory = directory;
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public string Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
            }
        }

        public string Directory
        {
            get
            {
                return directory;
            }
            set
            {
                directory = value;
            }
        }
    }
}
