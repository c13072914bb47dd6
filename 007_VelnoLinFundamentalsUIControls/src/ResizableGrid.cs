/*
 * Grid that lays out its children in a single line, with a draggable GridSplitter between each
 * pair of neighbours. Callers fill the hiding Children, RowDefinitions and ColumnDefinitions
 * collections. Once the control is loaded, DoUpdateLayout rebuilds the real Grid collections from
 * them whenever any of them or Orientation changes. ProcessLayout interleaves the caller's
 * definitions, or one star cell per child when none are given, with Auto cells. It places the
 * children in the even cells and a splitter in each odd cell. Before loading, children are held as
 * the grid's own logical and visual children and are moved into the base Children during the
 * rebuild.
 */
using VelnoLin.Fundamentals.UI.Controls.Extensions;
using VelnoLin.Fundamentals.UI.Controls.Common;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace VelnoLin.Fundamentals.UI.Controls
{
    /// <summary>
    /// Markup content goes into the hiding Children collection rather than the base Grid's, so
    /// every XAML child passes through the rebuild.
    /// </summary>
    [ContentProperty(nameof(Children))]
    public class ResizableGrid : Grid
    {
        /// <summary>
        /// Thickness of each splitter: its width in column layout and its height in row layout.
        /// </summary>
        private const double SplitterDimension = 3;

        private readonly List<int> _columnsToRestore = new List<int>();

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(
                nameof(Orientation),
                typeof(Orientation),
                typeof(ResizableGrid),
                new UIPropertyMetadata(Orientation.Horizontal, (sender, eventArgs) =>
                {
                    var resizedGrid = (ResizableGrid)sender;

                    // A new orientation rebuilds the definitions and splitters but keeps the
                    // existing base children, only resetting their cell indices.
                    resizedGrid.DoUpdateLayout();
                }));
        /// <summary>
        /// The default, NaN, leaves content cells without a minimum.
        /// </summary>
        public static readonly DependencyProperty ColumnMinWidthProperty =
            DependencyPropertyUtil.Register<double, ResizableGrid>(sender => sender.ColumnMinWidth, double.NaN);
        public static readonly DependencyProperty RowMinHeightProperty =
            DependencyPropertyUtil.Register<double, ResizableGrid>(sender => sender.RowMinHeight, double.NaN);

        /// <summary>Initializes a new instance of the <see cref="ResizableGrid"/> class.</summary>
        public ResizableGrid()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;

            Children.CollectionChanged += (sender, eventArgs) =>
                                          {
                                              // Before loading, DoUpdateLayout does nothing, so
                                              // new elements are attached directly as logical and
                                              // visual children. ProcessLayout detaches them again
                                              // when it moves them into the base Children.
                                              if (!IsLoaded)
                                              {
                                                  // Removals and resets carry no new items, so nothing
                                                  // needs to be attached for them.
                                                  if (eventArgs.NewItems is null)
                                                      return;

                                                  eventArgs.NewItems.OfType<UIElement>().ForEach(uiElement =>
                                                                                                 {
                                                                                                     AddLogicalChild(uiElement);
                                                                                                     AddVisualChild(uiElement);
                                                                                                 });
                                              }

                                              // This returns at once while the control is
                                              // unloaded; after loading it rebuilds the layout and
                                              // re-adds every child.
                                              DoUpdateLayout(true);
                                          };

            RowDefinitions.CollectionChanged += (sender, eventArgs) => DoUpdateLayout();

            ColumnDefinitions.CollectionChanged += (sender, eventArgs) => DoUpdateLayout();

            // Loaded handlers run in the order they were added, so this full rebuild finishes
            // before the star conversion below is queued.
            Loaded += (sender, eventArgs) => DoUpdateLayout(childrenChanged: true);

            Loaded += (sender, args) =>
            {
                // If no splitter was moved, the start widths will be automatically set to the auto generated star lengths only when an other column width is manually updated
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    // Background priority runs after the layout pass, so ActualWidth and
                    // ActualHeight already hold rendered sizes. Each star weight is replaced by
                    // one taken from those sizes, which fixes the current proportions as explicit
                    // values.
                    List<ColumnDefinition> starColumns = base.ColumnDefinitions.Where(columnDef => columnDef.Width.IsStar).ToList();

                    for (int i = 0; i < starColumns.Count; i++)
                    {
                        (starColumns[i]).Width = new(starColumns[i].ActualWidth + i, GridUnitType.Star);
                    }

                    List<RowDefinition> starRows = base.RowDefinitions.Where(rowDef => rowDef.Height.IsStar).ToList();

                    for (int i = 0; i < starRows.Count; i++)
                    {
                        (starRows[i]).Height = new(starRows[i].ActualHeight + i, GridUnitType.Star);
                    }
                }));
            };
        }

        /// <summary>Gets or sets the layout orientation.</summary>
        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        /// <summary>Gets the children of the grid.</summary>
        public new ObservableCollection<UIElement> Children { get; } = new();

        /// <summary>Gets the row definitions of the grid.</summary>
        public new ObservableCollection<RowDefinition> RowDefinitions { get; } = new();

        /// <summary>Gets the column definitions of the grid.</summary>
        public new ObservableCollection<ColumnDefinition> ColumnDefinitions { get; } = new();

        /// <summary>Gets or sets the minimum column width of all columns.</summary>
        public double ColumnMinWidth
        {
            get => (double)GetValue(ColumnMinWidthProperty);
            set => SetValue(ColumnMinWidthProperty, value);
        }

        /// <summary>Gets or sets the minimum height of all rows.</summary>
        public double RowMinHeight
        {
            get => (double)GetValue(RowMinHeightProperty);
            set => SetValue(RowMinHeightProperty, value);
        }

        /// <summary>Does the update layout.</summary>
        /// <param name="childrenChanged">Indicates whether the children changed or not.</param>
        private void DoUpdateLayout(bool childrenChanged = false)
        {
            // Until the control is loaded, every change is deferred; the Loaded handler then
            // performs one full rebuild with childrenChanged set.
            if (!IsLoaded)
                return;

            // Generated structure is rebuilt from scratch each time. Both definition sets are
            // cleared, though only one of them is refilled for the current orientation.
            base.ColumnDefinitions.Clear();
            base.RowDefinitions.Clear();

            // ToList copies the splitters first, because removing items from base.Children while
            // enumerating it would break the enumeration.
            foreach (GridSplitter gridSplitter in base.Children.OfType<GridSplitter>().ToList())
            {
                base.Children.Remove(gridSplitter);
            }

            // The children are removed only when they changed, and ProcessLayout then adds each
            // one back. Otherwise the existing children stay and just get new cell indices.
            if (childrenChanged)
                base.Children.Clear();

            if (Orientation is Orientation.Horizontal)
            {
                // Horizontal Splitters

                ProcessLayout(ColumnDefinitions,
                              columnDefinition =>
                              {
                                  // The count before the add is the index this definition will
                                  // get. Only even indices hold content, so splitter columns get
                                  // no minimum. For example, the first definition (count 0) gets
                                  // it, the Auto column (count 1) does not, and the next one
                                  // (count 2) does.
                                  if (!double.IsNaN(ColumnMinWidth) && base.ColumnDefinitions.Count % 2 == 0)
                                  {
                                      columnDefinition.MinWidth = ColumnMinWidth;
                                  }

                                  base.ColumnDefinitions.Add(columnDefinition);
                              }, gridLength => new() { Width = gridLength },
                              Grid.SetColumn, base.ColumnDefinitions, CreateSplitter,
                              childrenChanged);
            }
            else
            {
                // Vertical Splitters
                
                ProcessLayout(RowDefinitions,
                              rowDefinition =>
                              {
                                  // Same even-index rule as for columns, applied to row heights.
                                  if (!double.IsNaN(RowMinHeight) && base.RowDefinitions.Count % 2 == 0)
                                  {
                                      rowDefinition.MinHeight = RowMinHeight;
                                  }

                                  base.RowDefinitions.Add(rowDefinition);
                              }, gridLength => new() { Height = gridLength },
                              Grid.SetRow, base.RowDefinitions,
                              () => new() { Height = SplitterDimension, ResizeDirection = GridResizeDirection.Rows, HorizontalAlignment = HorizontalAlignment.Stretch, Focusable = false, ResizeBehavior = GridResizeBehavior.PreviousAndNext },
                              childrenChanged);
            }
        }

        /// <summary>Creates a new splitter.</summary>
        /// <returns>The newly created splitter.</returns>
        private GridSplitter CreateSplitter()
        {
            // PreviousAndNext makes the splitter resize the two content columns on either side of
            // its Auto column, not the column it sits in.
            return new()
                   {
                       Width = SplitterDimension,
                       ResizeDirection = GridResizeDirection.Columns,
                       VerticalAlignment = VerticalAlignment.Stretch,
                       Focusable = false,
                       ResizeBehavior = GridResizeBehavior.PreviousAndNext
                   };
        }

        /// <summary>Processes the layout.</summary>
        /// <typeparam name="T">Datatype of the base CellDefinitions.</typeparam>
        /// <param name="sourceCellDefinitions">The source cell definitions.</param>
        /// <param name="addCellDefinitionToBase">The add CellDefinition to base function</param>
        /// <param name="createEmptyCellDefinition">The create empty CellDefinition.</param>
        /// <param name="setCellIndex">The set Cell grid index function.</param>
        /// <param name="baseCellDefinitions">The base CellDefinitions.</param>
        /// <param name="createSplitter">The create splitter function.</param>
        /// <param name="childrenChanged">Indicates whether the children changed or not.</param>
        private void ProcessLayout<T>(ICollection<T> sourceCellDefinitions, 
                                      Action<T> addCellDefinitionToBase, 
                                      Func<GridLength, T> createEmptyCellDefinition,
                                      Action<UIElement, int> setCellIndex, 
                                      IEnumerable<T> baseCellDefinitions,
                                      Func<GridSplitter> createSplitter, 
                                      bool childrenChanged)
        {
            // With caller-supplied definitions, n definitions become 2n - 1 base cells, because
            // every definition except the last is followed by an Auto cell. For example, three
            // columns put content at indices 0, 2 and 4 and splitters at 1 and 3.
            if (sourceCellDefinitions.Any())
            {
                sourceCellDefinitions.ForEach((sourceCellDefinition, index) =>
                                              {
                                                  // The caller's own definition object is added to the
                                                  // base grid, so size changes made to it, by the
                                                  // splitters or by the Loaded star conversion, also
                                                  // show in the caller's collection.
                                                  addCellDefinitionToBase(sourceCellDefinition);

                                                  if (index + 1 < sourceCellDefinitions.Count)
                                                      addCellDefinitionToBase(createEmptyCellDefinition(GridLength.Auto));
                                              });
            }
            else
            {
                // Without definitions, each child gets an equal 1* cell, again with an Auto cell
                // between neighbours.
                Children.ForEach((uiElement, index) =>
                                 {
                                     addCellDefinitionToBase(createEmptyCellDefinition(new(1, GridUnitType.Star)));

                                     if (index + 1 < Children.Count)
                                         addCellDefinitionToBase(createEmptyCellDefinition(GridLength.Auto));
                                 });
            }

            Children.ForEach((uiElement, index) =>
                             {
                                // Content cells are the even indices: child k goes to cell 2k.
                                setCellIndex(uiElement, index * 2);
                                
                                if (childrenChanged)
                                {
                                    // An element can have only one parent, so the pre-load
                                    // attachment is removed before the base collection adopts the
                                    // element.
                                    RemoveLogicalChild(uiElement);
                                    RemoveVisualChild(uiElement);
                                    base.Children.Add(uiElement);
                                }
                            });
            
            // Runs after the base definitions are complete. Each odd index is an Auto cell between
            // two content cells and receives one splitter, which then sets that cell's size.
            baseCellDefinitions.ForEach((baseCellDefinition, index) =>
                                        {
                                            if (index % 2 == 0)
                                                return;

                                            GridSplitter gridSplitter = createSplitter();
                                            setCellIndex(gridSplitter, index);
                                            base.Children.Add(gridSplitter);
                                        });
        }
    }
}
