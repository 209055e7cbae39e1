// Stand-in for Telerik's RadGrid, which no registry here serves: System.Web's GridView asks for its data
// through NeedDataSource and pages, sorts and filters it on the server. Client-side settings do nothing.
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum GridPagerMode { NextPrev = PagerButtons.NextPrevious }

    public class GridPagerStyle
    {
        readonly GridView grid;

        internal GridPagerStyle(GridView grid)
        {
            this.grid = grid;
        }

        public GridPagerMode Mode { set { grid.PagerSettings.Mode = (PagerButtons)value; } }
    }

    public class GridColumnCollection
    {
        readonly DataControlFieldCollection fields;

        internal GridColumnCollection(DataControlFieldCollection fields)
        {
            this.fields = fields;
        }

        public void Add(DataControlField column)
        {
            fields.Add(column);
        }
    }

    public class GridTableView
    {
        readonly GridView grid;

        internal GridTableView(GridView grid)
        {
            this.grid = grid;
            PagerStyle = new GridPagerStyle(grid);
            Columns = new GridColumnCollection(grid.Columns);
        }

        public string[] DataKeyNames { set { grid.DataKeyNames = value; } }
        public string[] ClientDataKeyNames { get; set; }
        public GridPagerStyle PagerStyle { get; private set; }
        public GridColumnCollection Columns { get; private set; }
    }

    public class GridTemplateColumn : TemplateField
    {
        public GridTemplateColumn()
        {
            AllowFiltering = true;
        }

        public string DataField { get; set; }
        public string UniqueName { get; set; }
        public Type DataType { get; set; }
        public bool AllowFiltering { get; set; }
        public Unit FilterControlWidth { get; set; }
    }

    public class GridItem : GridViewRow
    {
        public GridItem(int rowIndex, int dataItemIndex, DataControlRowType rowType, DataControlRowState rowState)
            : base(rowIndex, dataItemIndex, rowType, rowState) { }
    }

    public class GridGroupingSettings
    {
        /// <summary>
        /// This defaults to false here, so filters ignore case unless it is set; in Telerik's
        /// RadGrid it defaults to true.
        /// </summary>
        public bool CaseSensitive { get; set; }
    }

    public class GridSelecting
    {
        public bool AllowRowSelect { get; set; }
    }

    public class GridResizing
    {
        public bool AllowResizeToFit { get; set; }
        public bool AllowColumnResize { get; set; }
        public bool AllowRowResize { get; set; }
        public bool ResizeGridOnColumnResize { get; set; }
        public bool ClipCellContentOnResize { get; set; }
        public bool EnableRealTimeResize { get; set; }
    }

    public class GridClientSettings
    {
        public enum GridColumnsReorderMethod { Reorder }

        public bool AllowColumnsReorder { get; set; }
        public bool ReorderColumnsOnClient { get; set; }
        public GridColumnsReorderMethod ColumnsReorderMethod { get; set; }
        public bool EnableRowHoverStyle { get; set; }
        public GridSelecting Selecting { get; } = new GridSelecting();
        public GridResizing Resizing { get; } = new GridResizing();
    }

    public class GridFilterMenu
    {
        public string Skin { get; set; }
        public bool EnableTheming { get; set; }
        public AnimationSettings CollapseAnimation { get; } = new AnimationSettings();
    }

    public class GridNeedDataSourceEventArgs : EventArgs { }

    public delegate void GridNeedDataSourceEventHandler(object sender, GridNeedDataSourceEventArgs e);

    public class RadGrid : GridView
    {
        public RadGrid()
        {
            MasterTableView = new GridTableView(this);
            ShowHeaderWhenEmpty = true;
            EmptyDataText = "No records to display.";
        }

        /// <summary>
        /// Kept but unused: no skin styles the output, whereas Telerik's grid applies the named
        /// skin.
        /// </summary>
        public string Skin { get; set; }
        public bool AllowFilteringByColumn { get; set; }
        public bool ShowStatusBar { get; set; }
        public bool EnableLinqExpressions { get; set; }
        public GridTableView MasterTableView { get; private set; }
        public GridGroupingSettings GroupingSettings { get; } = new GridGroupingSettings();
        public GridClientSettings ClientSettings { get; } = new GridClientSettings();
        public GridFilterMenu FilterMenu { get; } = new GridFilterMenu();

        public event GridNeedDataSourceEventHandler NeedDataSource;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack)
                Rebind();
        }

        // Asks for the rows again, keeps those that hold each column's filter text, sorts and binds them.
        public void Rebind()
        {
            NeedDataSource?.Invoke(this, new GridNeedDataSourceEventArgs());
            var rows = ((DataSource as IListSource)?.GetList() ?? (IEnumerable)DataSource ?? new object[0]).Cast<object>();
            var comparison = GroupingSettings.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            foreach (GridTemplateColumn column in Columns.OfType<GridTemplateColumn>())
            {
                string filter = (string)ViewState["Filter" + column.UniqueName];
                if (!string.IsNullOrEmpty(filter))
                    rows = rows.Where(row => Convert.ToString(DataBinder.Eval(row, column.DataField)).IndexOf(filter, comparison) >= 0);
            }
            string sort = (string)ViewState["Sort"];
            if (sort != null)
            {
                string expression = sort.TrimStart('-');
                rows = sort[0] == '-' ? rows.OrderByDescending(row => DataBinder.Eval(row, expression)) : rows.OrderBy(row => DataBinder.Eval(row, expression));
            }
            DataSource = rows.ToList();
            DataBind();
        }

        protected override GridViewRow CreateRow(int rowIndex, int dataSourceIndex, DataControlRowType rowType, DataControlRowState rowState)
        {
            return new GridItem(rowIndex, dataSourceIndex, rowType, rowState);
        }

        // Puts a filter box under the header of each visible column that has a DataField and allows filtering.
        protected override void OnRowCreated(GridViewRowEventArgs e)
        {
            base.OnRowCreated(e);
            if (!AllowFilteringByColumn || e.Row.RowType != DataControlRowType.Header)
                return;
            foreach (DataControlFieldCell cell in e.Row.Cells)
            {
                GridTemplateColumn column = cell.ContainingField as GridTemplateColumn;
                if (column == null || !column.Visible || !column.AllowFiltering || string.IsNullOrEmpty(column.DataField))
                    continue;
                string key = "Filter" + column.UniqueName;
                TextBox box = new TextBox { ID = key, Width = column.FilterControlWidth, AutoPostBack = true, Text = (string)ViewState[key] };
                box.TextChanged += delegate
                {
                    ViewState[key] = box.Text;
                    PageIndex = 0;
                    Rebind();
                };
                cell.Controls.Add(new LiteralControl("<br />"));
                cell.Controls.Add(box);
            }
        }

        // A second sort on the same column sorts it descending.
        protected override void OnSorting(GridViewSortEventArgs e)
        {
            // Clicks alternate between ascending and descending and never return to the unsorted
            // order, which Telerik's grid does on a third click by default.
            ViewState["Sort"] = (string)ViewState["Sort"] == e.SortExpression ? "-" + e.SortExpression : e.SortExpression;
            Rebind();
        }

        protected override void OnPageIndexChanging(GridViewPageEventArgs e)
        {
            PageIndex = e.NewPageIndex;
            Rebind();
        }
    }
}
