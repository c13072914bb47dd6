/*
 * Holds the test entries shown under one hardware set and keeps them in display order: Value is
 * the nullable hardware set Guid and Display is the name. Acceptance tests live in
 * AcceptanceTestViewItems and also, with constancy tests and show-more buttons, in one private
 * list. The acceptance and constancy Add methods return an existing entry instead of adding a
 * duplicate id, and they link each constancy test to its acceptance parent. SortList rebuilds the
 * private list so that each acceptance test, newest first, is followed by its own constancy tests,
 * and parentless constancy tests are slotted in by date. AddTestViewItem and every read of
 * AllTestViewItems run SortList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Common.Tools.Data;
using Evvovik.DeviceManager.XrayModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems
{
    public class SensorViewItem : ViewItem<Guid?>
    {
        /// <summary>
        /// SortList swaps in a newly built list whenever this one holds anything, so a list
        /// obtained from an earlier read of AllTestViewItems stops tracking this field after the
        /// next sort.
        /// </summary>
        private List<BaseTestViewItem> _allTestViewItems;


        /// <summary>
        /// Chains to the summary constructor, then records the owning device item; no constructor
        /// sets ParentDeviceId.
        /// </summary>
        public SensorViewItem(QualityCheckSummary summary, ReportViewType viewType, DeviceViewItem parentDeviceViewItem)
            : this(summary, viewType)
        {
            ParentDeviceViewItem = parentDeviceViewItem;
        }

        public SensorViewItem(QualityCheckSummary summary, ReportViewType viewType)
            : this(summary.HardwareSetGuid, summary.HardwareSetName, viewType)
        {
            SourceQualityCheckSummary = summary;
        }

        /// <summary>
        /// Both lists start empty, so SortList does nothing until items are added;
        /// SourceQualityCheckSummary stays null when this constructor is called directly.
        /// </summary>
        public SensorViewItem(Guid? value, string display, ReportViewType viewType)
            : base(value, display)
        {
            AcceptanceTestViewItems = new List<AcceptanceTestViewItem>();
            _allTestViewItems = new List<BaseTestViewItem>();
            ReportViewType = viewType;
        }


        /// <summary>
        /// Show-more buttons count too, so a list holding only a button still reports true.
        /// </summary>
        public bool HasTestViewItems => _allTestViewItems?.Count > 0;

        /// <summary>
        /// Wraps this item in a new one-element list on every read.
        /// </summary>
        public List<SensorViewItem> SensorViewItemSelf
        {
            get { return new List<SensorViewItem> {this}; }
        }

        public ReportViewType ReportViewType { get; set; }

        public string SensorName
        {
            get { return Display; }
        }

        public HardwareSetInfo SourceHardwareSetInfo { get; set; }
        public DeviceViewItem ParentDeviceViewItem { get; set; }
        public Guid ParentDeviceId { get; set; }
        public List<AcceptanceTestViewItem> AcceptanceTestViewItems { get; set; }
        public List<BaseTestViewItem> AllTestViewItems
        {
            get
            {
                // Each read re-sorts the entries and may replace the backing list.
                SortList();
                return _allTestViewItems;
            }
        }

        /// <summary>
        /// Renumbers SortOrder from 0 while building the new list, so the order given to any
        /// acceptance or constancy item when it was added is overwritten. With an empty list it
        /// returns without changing anything.
        /// </summary>
        public void SortList()
        {
            if (_allTestViewItems != null && _allTestViewItems.Count > 0)
            {
                // Acceptance tests are taken newest first by ExecutionDate; the constancy list is
                // materialised because it is searched once per acceptance test below.
                var AllAcceptanceViewItems = _allTestViewItems.Where(it => it is AcceptanceTestViewItem).OrderByDescending(it => it.ExecutionDate);
                var AllConstancysViewItems =
                    _allTestViewItems.Where(it => it is ConstancyTestViewItem).Cast<ConstancyTestViewItem>().OrderByDescending(it => it.ExecutionDate).ToList();

                var newList = new List<BaseTestViewItem>();
                var order = 0;
                foreach (var at in AllAcceptanceViewItems)
                {
                    at.SortOrder = order++;
                    newList.Add(at);
                    // Example: acceptance A (newest) with C1 newer than C2, then older acceptance
                    // B with C3, gives A=0, C1=1, C2=2, B=3, C3=4.
                    foreach (var ct in AllConstancysViewItems.Where(it => it.ParentAcceptanceTestId == at.Guid))
                    {
                        ct.SortOrder = order++;
                        newList.Add(ct);
                    }
                }

                // These are constancy tests whose ParentAcceptanceTestId matched no acceptance
                // test in this list; each one is placed by date relative to the constancy tests
                // already placed.
                IEnumerable<ConstancyTestViewItem> notBoundConstancyViewItemIds = AllConstancysViewItems.Where(newListItem =>
                    newList.All(ctListItem => ctListItem.Guid != newListItem.Guid));
                if(notBoundConstancyViewItemIds.Any())
                {

                    foreach (var ten in notBoundConstancyViewItemIds)
                    {
                        // This is recomputed on each pass so that an item slotted in earlier
                        // counts as a neighbour for the next one.
                        var actualList = newList.Where(it => it is ConstancyTestViewItem).OrderByDescending(it => it.ExecutionDate).Cast<ConstancyTestViewItem>().ToList();

                        ten.SortOrder = GetSortOrder(ten, actualList);

                        newList.Add(ten);
                        // Re-sorting after each insert keeps newList in SortOrder order; OrderBy
                        // is stable, so an equal value lands after the item already holding it.
                        newList = newList.OrderBy(it => it.SortOrder).ToList();
                    }
                }

                // Show-more buttons keep their SortOrder and end up after every test entry.
                var allShowMoreViewItems = _allTestViewItems.OfType<ShowMoreButtonViewItem>();
                newList.AddRange(allShowMoreViewItems);

                _allTestViewItems = newList;
            }
        }

        /// <summary>
        /// Returns a fractional order that places ct2Sort among the placed constancy tests by
        /// ExecutionDate. ctItems arrives newest first, so the default is just before the newest: a
        /// newest item at order 1 gives 0.9 when ct2Sort is newer than all of them. With a null
        /// item or no placed constancy tests, the result is 0.0.
        /// </summary>
        private static double GetSortOrder(ConstancyTestViewItem ct2Sort, List<ConstancyTestViewItem> ctItems)
        {
            var sortOrder = 0.0;
            if (ct2Sort != null && ctItems.Any())
            {
                sortOrder = ctItems[0].SortOrder -0.1;

                // From here the scan walks in display order, not date order.
                ctItems = ctItems.OrderBy(it=> it.SortOrder).ToList();
                for (int i = 0; i < ctItems.Count; i++)
                {
                    // It looks for the first placed item newer than ct2Sort whose follower is
                    // older. If it reaches the last item in display order and that item is still
                    // newer, ct2Sort goes just after it; for example, a last order of 4 gives 4.1.
                    if (ct2Sort.ExecutionDate < ctItems[i].ExecutionDate)
                    {
                        if (i + 1 > ctItems.Count - 1)
                        {
                            sortOrder = ctItems[i].SortOrder + 0.1;
                            break;
                        }

                        if (ct2Sort.ExecutionDate > ctItems[i + 1].ExecutionDate)
                        {
                            // This is the midpoint of the two orders: neighbours at 2 and 3
                            // give 2.5.
                            sortOrder = (ctItems[i].SortOrder + ctItems[i + 1].SortOrder) / 2.0;
                            break;
                        }
                    }
                }
            }
            return sortOrder;
        }

        public QualityCheckSummary SourceQualityCheckSummary { get; set; }

        /// <summary>
        /// Skips show-more buttons, and when isSelected is given keeps only items whose IsSelected
        /// equals it. Reads the backing list without sorting.
        /// </summary>
        public List<BaseTestViewItem> GetTestViewItems(bool? isSelected = null)
        {
            IEnumerable<BaseTestViewItem> testViewItems = _allTestViewItems.Where(it => !(it is ShowMoreButtonViewItem));
            if (isSelected.HasValue)
            {
                testViewItems = testViewItems.Where(it => it.IsSelected == isSelected.Value).ToList();
            }

            return testViewItems.ToList();
        }

        private AcceptanceTestViewItem GetAcceptanceTestViewItem(Guid acceptanceTestGuid)
        {
            // SingleOrDefault throws if more than one acceptance item has this Value.
            return AcceptanceTestViewItems.Where(it => it.Value == acceptanceTestGuid).SingleOrDefault();
        }

        private ConstancyTestViewItem GetConstancyTestViewItem(Guid guid)
        {
            // Searches all entries; returns null both when nothing matches and when the match is
            // not a constancy test.
            return _allTestViewItems.Where(it => it.Value == guid).SingleOrDefault() as ConstancyTestViewItem;
        }

        /// <summary>
        /// A null summary returns null without sorting. When an entry with the same id already
        /// exists it is returned as is, and sortOrder is not applied; SortList then renumbers the
        /// orders anyway.
        /// </summary>
        public BaseTestViewItem AddTestViewItem(QualityCheckSummary summary, ReportViewType viewType, double sortOrder)
        {
            BaseTestViewItem result = null;

            if (summary != null)
            {
                if (IsAcceptanceTest(summary))
                {
                    result = AddAcceptanceTestViewItem(summary, viewType, sortOrder);
                }
                else
                {
                    result = AddConstancyTestViewItem(summary, viewType, sortOrder);
                }

                SortList();
            }

            return result;
        }

        /// <summary>
        /// A summary without an AcceptanceTestGuid is an acceptance test; a constancy test carries
        /// its parent's id there.
        /// </summary>
        private bool IsAcceptanceTest(QualityCheckSummary summary)
        {
            return !summary.AcceptanceTestGuid.HasValue;
        }

        /// <summary>
        /// Only acceptance and constancy items are handled, so a show-more button passed here stays
        /// in place. Removing an acceptance test leaves its constancy tests in the full list.
        /// </summary>
        public void RemoveTestViewItem(BaseTestViewItem viewItem)
        {
            if (viewItem is AcceptanceTestViewItem acceptanceTestViewItem)
            {
                if (AcceptanceTestViewItems.Contains(acceptanceTestViewItem))
                {

                    AcceptanceTestViewItems.Remove(acceptanceTestViewItem);
                }

                if (_allTestViewItems.Contains(viewItem))
                {
                    _allTestViewItems.Remove(viewItem);
                }
            }
            else if(viewItem is ConstancyTestViewItem constancyTestViewItem)
            {
                // The constancy test is also detached from its parent acceptance item, when that
                // parent is found by id.
                var parentAcceptanceTestViewItem = GetAcceptanceTestViewItem(constancyTestViewItem.ParentAcceptanceTestId);
                parentAcceptanceTestViewItem?.RemoveTestViewItem(constancyTestViewItem);
                if (_allTestViewItems.Contains(viewItem))
                {
                    _allTestViewItems.Remove(viewItem);
                }
            }
            
        }

        private AcceptanceTestViewItem AddAcceptanceTestViewItem(QualityCheckSummary summary, ReportViewType viewType, double sortOrder)
        {
            // An existing acceptance entry matching the summary's Guid is returned, so sortOrder
            // applies only to new items.
            AcceptanceTestViewItem result = GetAcceptanceTestViewItem(summary.Guid);

            if (result == null)
            {
                result = new AcceptanceTestViewItem(summary, viewType, this) { SortOrder = sortOrder};
                AddAcceptanceTestViewItem(result);

            }
            return result;
        }

        public AcceptanceTestViewItem AddAcceptanceTestViewItem(AcceptanceTestViewItem acceptanceTestViewItem)
        {
            // Adds to both lists, so AcceptanceTestViewItems stays a subset of the full list; when
            // an entry with this Guid already exists, that entry is returned instead.
            AcceptanceTestViewItem result = GetAcceptanceTestViewItem(acceptanceTestViewItem.Guid);
            if (result == null)
            {

                result = acceptanceTestViewItem;
                AcceptanceTestViewItems.Add(result);
                _allTestViewItems.Add(result);
            }

            return result;
        }

        private ConstancyTestViewItem AddConstancyTestViewItem(QualityCheckSummary summary, ReportViewType viewType, double sortOrder)
        {
            ConstancyTestViewItem result = GetConstancyTestViewItem(summary.Guid);

            if (result == null)
            {
                result = new ConstancyTestViewItem(summary, viewType) { SortOrder = sortOrder };
                AddConstancyTestViewItem(result);
            }

            return result;
        }

        public ConstancyTestViewItem AddConstancyTestViewItem(ConstancyTestViewItem viewItem)
        {
            ConstancyTestViewItem result = GetConstancyTestViewItem(viewItem.Guid);

            if (result == null)
            {
                result = viewItem;

                // With no parent item set, the parent id is copied from the summary and the parent
                // is looked up among acceptance items added so far. If the parent is added later,
                // SortList still groups the two by ParentAcceptanceTestId, but the parent item
                // itself never receives this constancy test.
                var parentAcceptanceTestViewItem = result.ParentAcceptanceTestViewItem;
                if (parentAcceptanceTestViewItem == null)
                {
                    if (result.SourceQualityCheckSummary.AcceptanceTestGuid.HasValue)
                    {
                        result.ParentAcceptanceTestId = result.SourceQualityCheckSummary.AcceptanceTestGuid.Value;

                        parentAcceptanceTestViewItem = GetAcceptanceTestViewItem(result.SourceQualityCheckSummary.AcceptanceTestGuid.Value);
                        if (parentAcceptanceTestViewItem != null)
                        {
                            result.ParentAcceptanceTestViewItem = parentAcceptanceTestViewItem;
                        }
                    }
                }

               
                // The parent acceptance item also records this constancy test, which
                // RemoveTestViewItem relies on to detach it there.
                parentAcceptanceTestViewItem?.AddConstancyTestViewItem(result);
                _allTestViewItems.Add(result);
            }

            return result;
        }

        /// <summary>
        /// No duplicate check here; after each sort the button sits after all test entries.
        /// </summary>
        public void AddShowMoreButtonViewItem(ShowMoreButtonViewItem viewItem)
        {
            _allTestViewItems.Add(viewItem);
        }
    }
}
