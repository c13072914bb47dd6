/*
 * Groups a report's metadata (identifier, creation time, description, publish flag, optional page
 * count, tag and author) with its telemetry readings. Unlike the other data classes here, it has
 * no parameterless constructor, so each instance starts with all eight values given at once.
 * Afterwards any property can be replaced freely, and nothing is validated.
 */
using System;
using System.Collections.Generic;
using App.Common;
using Telemetry;

namespace App.Reports
{
    public class Report
    {
        private Guid id;
        private DateTime createdAt;
        private string description;
        /// <summary>
        /// Typed as IEnumerable so the Rows setter accepts any sequence; a lazily evaluated one
        /// would be re-run on each enumeration, while the constructor path always supplies a
        /// collection.
        /// </summary>
        private IEnumerable<TelemetryReading> rows;
        private bool isPublished;
        /// <summary>
        /// Null means no page count was given, while 0 is a real count.
        /// </summary>
        private int? pageCount;
        private Tag tag;
        private string author;

        /// <summary>
        /// Rows must be a read-only collection here, but only the reference is stored, so changes
        /// made to that collection through another handle show through Rows.
        /// </summary>
        public Report(Guid id, DateTime createdAt, string description, bool isPublished, IReadOnlyCollection<TelemetryReading> rows, int? pageCount, Tag tag, string author)
        {
            this.id = id;
            this.createdAt = createdAt;
            this.description = description;
            this.isPublished = isPublished;
            this.rows = rows;
            this.pageCount = pageCount;
            this.tag = tag;
            this.author = author;
        }

        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public DateTime CreatedAt
        {
            get
            {
                return createdAt;
            }
            set
            {
                createdAt = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public IEnumerable<TelemetryReading> Rows
        {
            get
            {
                return rows;
            }
            set
            {
                rows = value;
            }
        }

        public bool IsPublished
        {
            get
            {
                return isPublished;
            }
            set
            {
                isPublished = value;
            }
        }

        public int? PageCount
        {
            get
            {
                return pageCount;
            }
            set
            {
                pageCount = value;
            }
        }

        public Tag Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public string Author
        {
            get
            {
                return author;
            }
            set
            {
                author = value;
            }
        }
    }
}
