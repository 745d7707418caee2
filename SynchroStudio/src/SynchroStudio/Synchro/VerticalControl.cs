/*
 * Provides building blocks for a vertical grid: row objects with templates and collapse state, a
 * collection that merges rows by name, and a DevExpress column whose visibility follows its
 * settings object. Collapsing or expanding a row asks its owning grid to refresh, and column
 * visibility is bound rather than set directly.
 */
using DevExpress.Xpf.Grid;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.Views.ATMS;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace SynchroStudio.Synchro
{
	/// <summary>
	/// A row is tied to the grid passed to its constructor; that grid is refreshed whenever
	/// IsCollapsed changes.
	/// </summary>
	public class VerticalRow : DependencyObject
	{
		public static readonly DependencyProperty CellTemplateProperty = DependencyProperty.Register(nameof (CellTemplate), typeof (System.Windows.DataTemplate), typeof (SynchroStudio.Synchro.VerticalRow), new System.Windows.PropertyMetadata((object) null));
		/// <summary>
		/// Defaults to true, so a new row starts collapsed; the callback runs only on an actual
		/// value change, so setting true on a new row triggers no refresh.
		/// </summary>
		public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.Register(nameof (IsCollapsed), typeof (bool), typeof (SynchroStudio.Synchro.VerticalRow), new System.Windows.PropertyMetadata((object) true, new System.Windows.PropertyChangedCallback(SynchroStudio.Synchro.VerticalRow.OnIsCollapsedChanged)));
		/// <summary>
		/// Row settings use the TGridColumn type, while VerticalColumn below carries a TGridRow.
		/// </summary>
		public static readonly DependencyProperty RowSettingsProperty = DependencyProperty.Register(nameof (RowSettings), typeof (TGridColumn), typeof (SynchroStudio.Synchro.VerticalRow), new System.Windows.PropertyMetadata((object) null));
		public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register(nameof (Background), typeof (System.Windows.Media.Brush), typeof (VerticalRow), new System.Windows.PropertyMetadata((object) Brushes.White));

		public VerticalGridControl VerticalGrid { get; }

		public string RowName { get; set; }

		public TGridColumn RowSettings
		{
			get => (TGridColumn)this.GetValue(SynchroStudio.Synchro.VerticalRow.RowSettingsProperty);
			set => this.SetValue(SynchroStudio.Synchro.VerticalRow.RowSettingsProperty, (object)value);
		}

		public Brush Background
		{
			get => (Brush)this.GetValue(SynchroStudio.Synchro.VerticalRow.BackgroundProperty);
			set => this.SetValue(SynchroStudio.Synchro.VerticalRow.BackgroundProperty, (object)value);
		}

		public bool IsCollapsed
		{
			get => (bool)this.GetValue(SynchroStudio.Synchro.VerticalRow.IsCollapsedProperty);
			set => this.SetValue(SynchroStudio.Synchro.VerticalRow.IsCollapsedProperty, (object)value);
		}

		public DataTemplate CellTemplate
		{
			get => (DataTemplate)this.GetValue(SynchroStudio.Synchro.VerticalRow.CellTemplateProperty);
			set => this.SetValue(SynchroStudio.Synchro.VerticalRow.CellTemplateProperty, (object)value);
		}

		public VerticalRow(VerticalGridControl owner) => this.VerticalGrid = owner;

		private static void OnIsCollapsedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) => ((SynchroStudio.Synchro.VerticalRow)sender).VerticalGrid.RefreshData();
	}

	/// <summary>
	/// Keeps one row per RowName: a later row with an existing name is not added, and it only lends
	/// its CellTemplate if the stored row has none. For example, with a row named Speed whose
	/// template is null, adding another Speed with template T sets T on the stored row and leaves
	/// the count and CollectionChanged untouched.
	/// </summary>
	public class VerticalRowsCollection : ObservableCollection<VerticalRow>
	{
		protected override void InsertItem(int index, VerticalRow item)
		{
			int index1 = this.IndexOf(item.RowName);
			if (index1 > -1)
			{
				if (this.Items[index1].CellTemplate != null)
					return;
				this.Items[index1].CellTemplate = item.CellTemplate;
			}
			else
				base.InsertItem(index, item);
		}

		/// <summary>
		/// Linear scan with ordinal string equality; two rows with null names also match.
		/// </summary>
		private int IndexOf(string rowName)
		{
			for (int index = 0; index < this.Items.Count; ++index)
			{
				if (this.Items[index].RowName == rowName)
					return index;
			}
			return -1;
		}
	}

	public class VerticalColumn : GridColumn
	{
		public static readonly System.Windows.DependencyProperty ColumnSettingsProperty = System.Windows.DependencyProperty.Register("ColumnSettings", typeof (TGridRow), typeof (VerticalColumn), new System.Windows.PropertyMetadata((object) null, new System.Windows.PropertyChangedCallback(SynchroStudio.Synchro.VerticalColumn.OnColumnStyleSettingsChanged)));
		public static readonly System.Windows.DependencyProperty ShowBorderProperty = System.Windows.DependencyProperty.Register(nameof (ShowBorder), typeof (bool), typeof (VerticalColumn), new System.Windows.PropertyMetadata((object) true));

		public TGridRow ColumnSettings
		{
			get => (TGridRow)this.GetValue(SynchroStudio.Synchro.VerticalColumn.ColumnSettingsProperty);
			set => this.SetValue(SynchroStudio.Synchro.VerticalColumn.ColumnSettingsProperty, (object)value);
		}

		public bool ShowBorder
		{
			get => (bool)this.GetValue(SynchroStudio.Synchro.VerticalColumn.ShowBorderProperty);
			set => this.SetValue(SynchroStudio.Synchro.VerticalColumn.ShowBorderProperty, (object)value);
		}

		/// <summary>
		/// Clears any local Visible value before binding, so the binding takes over; the path runs
		/// through the ColumnSettings property on the column itself, so Visible follows fVisible of
		/// whatever settings object is current.
		/// </summary>
		private static void OnColumnStyleSettingsChanged(
		  DependencyObject sender,
		  DependencyPropertyChangedEventArgs e)
		{
			SynchroStudio.Synchro.VerticalColumn verticalColumn = (SynchroStudio.Synchro.VerticalColumn)sender;
			verticalColumn.ClearValue(DevExpress.Xpf.Grid.BaseColumn.VisibleProperty);
			Binding binding = new Binding("ColumnSettings.fVisible");
			binding.Source = (object)verticalColumn;
			verticalColumn.SetBinding(DevExpress.Xpf.Grid.BaseColumn.VisibleProperty, (System.Windows.Data.BindingBase)binding);
		}
	}
}
