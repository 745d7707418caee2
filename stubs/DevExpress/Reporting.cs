// Compile-only stand-in for DevExpress WPF 23.1 (WPF does not run here).
// The folder dialog (DevExpress.Xpf.Dialogs), the document preview (DevExpress.Xpf.Printing), the pivot grid
// (DevExpress.Xpf.PivotGrid), report bands (DevExpress.XtraReports.UI), object and federation data sources
// (DevExpress.DataAccess.*), the column sort order (DevExpress.Data) and the collection extensions of
// DevExpress.Mvvm.Native that the views and view models use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Data
{
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }
}

namespace DevExpress.Mvvm.Native
{
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source.ToList())
                action(item);
        }

        public static void AddRange<T>(this ICollection<T> target, IEnumerable<T> items)
        {
            foreach (T item in items)
                target.Add(item);
        }
    }
}

namespace DevExpress.Xpf.Dialogs
{
    /// <summary>The folder picker: shows WPF's folder dialog.</summary>
    public class DXFolderBrowserDialog
    {
        public string SelectedPath { get; set; } = string.Empty;
        public bool ShowNewFolderButton { get; set; } = true;

        public bool? ShowDialog()
        {
            var dialog = new Microsoft.Win32.OpenFolderDialog();
            if (!string.IsNullOrEmpty(SelectedPath))
                dialog.InitialDirectory = SelectedPath;
            bool? result = dialog.ShowDialog();
            if (result == true)
                SelectedPath = dialog.FolderName;
            return result;
        }
    }
}

namespace DevExpress.Xpf.Printing
{
    /// <summary>Shows the document of DocumentSource.</summary>
    public class DocumentPreviewControl : Control
    {
        public static readonly DependencyProperty DocumentSourceProperty =
            DependencyProperty.Register(nameof(DocumentSource), typeof(object), typeof(DocumentPreviewControl));

        public object DocumentSource
        {
            get { return GetValue(DocumentSourceProperty); }
            set { SetValue(DocumentSourceProperty, value); }
        }
    }
}

namespace DevExpress.Xpf.PivotGrid
{
    public enum FieldArea
    {
        RowArea,
        ColumnArea,
        FilterArea,
        DataArea
    }

    public class PivotGridField : FrameworkContentElement
    {
        public string FieldName { get; set; }
        public object Caption { get; set; }
        public FieldArea Area { get; set; }
        public bool Expanded { get; set; } = true;
    }

    /// <summary>A pivot table of DataSource; Fields say which column goes to which area.</summary>
    [ContentProperty(nameof(Fields))]
    public class PivotGridControl : Control
    {
        public PivotGridControl()
        {
            Fields = new ObservableCollection<PivotGridField>();
        }

        public ObservableCollection<PivotGridField> Fields { get; }
        public object DataSource { get; set; }

        /// <summary>Collapses every row and column field.</summary>
        public void CollapseAll()
        {
            foreach (var field in Fields)
                if (field.Area == FieldArea.RowArea || field.Area == FieldArea.ColumnArea)
                    field.Expanded = false;
        }
    }
}

namespace DevExpress.XtraReports.UI
{
    /// <summary>A band of a report, with its own bands.</summary>
    public class Band
    {
        public Band()
        {
            Bands = new BandCollection();
        }

        public string Name { get; set; }
        public BandCollection Bands { get; }
    }

    public class BandCollection : Collection<Band>
    {
        public Band this[string name]
        {
            get { return this.FirstOrDefault(b => b.Name == name); }
        }
    }

    /// <summary>A detail report band: prints DataMember of DataSource.</summary>
    public class DetailReportBand : Band
    {
        public object DataSource { get; set; }
        public string DataMember { get; set; }
    }
}

namespace DevExpress.DataAccess.ObjectBinding
{
    /// <summary>A constructor argument: its name, type and value.</summary>
    public class Parameter
    {
        public string Name { get; set; }
        public Type Type { get; set; }
        public object Value { get; set; }
    }

    /// <summary>Which constructor of the data source type to call, with its parameters.</summary>
    public class ObjectConstructorInfo
    {
        public ObjectConstructorInfo(params Parameter[] parameters)
        {
            Parameters = parameters;
        }

        public Parameter[] Parameters { get; }
    }

    /// <summary>Data from an object: Fill creates DataSource (a type) and calls its DataMember method.</summary>
    public class ObjectDataSource
    {
        private int updateLevel;

        public string Name { get; set; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public ObjectConstructorInfo Constructor { get; set; }

        /// <summary>The data read by the last Fill.</summary>
        public object Data { get; private set; }

        public void BeginUpdate()
        {
            updateLevel++;
        }

        public void EndUpdate()
        {
            if (updateLevel > 0)
                updateLevel--;
        }

        public void Fill()
        {
            var type = DataSource as Type;
            object instance = DataSource;
            if (type != null)
            {
                object[] args = Constructor == null ? new object[0] : Constructor.Parameters.Select(p => p.Value).ToArray();
                instance = Activator.CreateInstance(type, args);
            }
            else if (instance != null)
            {
                type = instance.GetType();
            }
            if (type == null || string.IsNullOrEmpty(DataMember))
            {
                Data = instance;
                return;
            }
            var method = type.GetMethod(DataMember, Type.EmptyTypes);
            Data = method != null ? method.Invoke(instance, null) : type.GetProperty(DataMember)?.GetValue(instance);
        }
    }
}

namespace DevExpress.DataAccess.DataFederation
{
    /// <summary>A query over one source: the columns it selects, under an alias.</summary>
    public class SelectNode
    {
        public SelectNode(Source source, IList<string> columns, string alias)
        {
            Source = source;
            Columns = columns;
            Alias = alias;
        }

        public Source Source { get; }
        public IList<string> Columns { get; }
        public string Alias { get; }
    }

    /// <summary>Builds a SelectNode: From(), Select(columns), Build(alias).</summary>
    public class SelectNodeBuilder
    {
        private readonly Source source;
        private readonly List<string> columns = new List<string>();

        internal SelectNodeBuilder(Source source)
        {
            this.source = source;
        }

        public SelectNodeBuilder Select(params string[] columnNames)
        {
            columns.AddRange(columnNames);
            return this;
        }

        public SelectNode Build(string alias)
        {
            return new SelectNode(source, columns.ToList(), alias);
        }
    }

    /// <summary>A named data source of a federation (DataMember names its table).</summary>
    public class Source
    {
        public Source(string name, object dataSource, string dataMember)
        {
            Name = name;
            DataSource = dataSource;
            DataMember = dataMember;
        }

        public string Name { get; }
        public object DataSource { get; }
        public string DataMember { get; }

        public SelectNodeBuilder From()
        {
            return new SelectNodeBuilder(this);
        }
    }

    public class FederationRelationColumnInfo
    {
        public FederationRelationColumnInfo(string parentKeyColumn, string nestedKeyColumn)
        {
            ParentKeyColumn = parentKeyColumn;
            NestedKeyColumn = nestedKeyColumn;
        }

        public string ParentKeyColumn { get; }
        public string NestedKeyColumn { get; }
    }

    /// <summary>A master-detail relation between two queries; its name is Master + Detail.</summary>
    public class FederationMasterDetailInfo
    {
        public FederationMasterDetailInfo(string masterQueryName, string detailQueryName, params FederationRelationColumnInfo[] keyColumns)
        {
            MasterQueryName = masterQueryName;
            DetailQueryName = detailQueryName;
            KeyColumns = keyColumns;
        }

        public string MasterQueryName { get; }
        public string DetailQueryName { get; }
        public FederationRelationColumnInfo[] KeyColumns { get; }

        public string Name
        {
            get { return MasterQueryName + DetailQueryName; }
        }
    }

    public class QueryCollection : Collection<SelectNode>
    {
        public void AddRange(IEnumerable<SelectNode> queries)
        {
            foreach (var query in queries)
                Add(query);
        }
    }

    /// <summary>Joins queries over several sources; RebuildResultSchema lists the result's tables and relations.</summary>
    public class FederationDataSource
    {
        public FederationDataSource()
        {
            Queries = new QueryCollection();
            Relations = new Collection<FederationMasterDetailInfo>();
        }

        public QueryCollection Queries { get; }
        public Collection<FederationMasterDetailInfo> Relations { get; }

        /// <summary>The result's members: each query's alias and each relation as Master.MasterDetail.</summary>
        public IList<string> ResultMembers { get; private set; } = new List<string>();

        public void RebuildResultSchema()
        {
            var members = Queries.Select(q => q.Alias).ToList();
            members.AddRange(Relations.Select(r => r.MasterQueryName + "." + r.Name));
            ResultMembers = members;
        }
    }
}

// --- The TIA reports: the report itself (XtraReport) and its parameters. A report engine cannot be had here:
// CreateDocument lays the report out as lines of text (the parameters, then the rows of its data and of its detail
// bands' data), which Print sends to a printer as a plain flow document.
namespace DevExpress.XtraReports.Parameters
{
    /// <summary>A report parameter: a named value that the report shows.</summary>
    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ParameterCollection : Collection<Parameter>
    {
        public Parameter this[string name]
        {
            get { return this.FirstOrDefault(p => p.Name == name); }
        }
    }
}

namespace DevExpress.XtraReports.UI
{
    using DevExpress.XtraReports.Parameters;

    /// <summary>A report: parameters, bands, its data; CreateDocument makes its pages (here, lines of text).</summary>
    public class XtraReport : Band
    {
        public XtraReport()
        {
            Parameters = new ParameterCollection();
        }

        public ParameterCollection Parameters { get; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }

        /// <summary>The document made by the last CreateDocument.</summary>
        public List<string> Document { get; } = new List<string>();

        public void CreateDocument()
        {
            Document.Clear();
            Document.AddRange(Parameters.Where(p => p.Value != null && p.Value.ToString() != string.Empty).Select(p => p.Value.ToString()));
            AddRows(DataSource);
            foreach (Band band in Bands)
            {
                AddBand(band);
            }
        }

        private void AddBand(Band aBand)
        {
            if (aBand is DetailReportBand detail && !(detail.DataSource is DevExpress.DataAccess.DataFederation.FederationDataSource))
            {
                AddRows(detail.DataSource);
            }
            foreach (Band band in aBand.Bands)
            {
                AddBand(band);
            }
        }

        private void AddRows(object aData)
        {
            if (aData is DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectData)
            {
                aData = objectData.Data;
            }
            if (aData is IEnumerable rows && !(aData is string))
            {
                foreach (object row in rows)
                {
                    Document.Add(string.Join("  ", row.GetType().GetProperties().Select(p => Convert.ToString(p.GetValue(row)))));
                }
            }
        }

        public void Print(string printerName)
        {
            var document = new System.Windows.Documents.FlowDocument();
            foreach (string line in Document)
            {
                document.Blocks.Add(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(line)));
            }
            var dialog = new PrintDialog { PrintQueue = new System.Printing.LocalPrintServer().GetPrintQueue(printerName) };
            dialog.PrintDocument(((System.Windows.Documents.IDocumentPaginatorSource)document).DocumentPaginator, Name ?? GetType().Name);
        }
    }
}
