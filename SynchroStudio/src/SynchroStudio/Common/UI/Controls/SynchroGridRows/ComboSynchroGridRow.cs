/*
 * Defines a grid row whose cells show and edit a value through a combo, using templates from a
 * shared resource dictionary, together with those templates' handlers. The row supplies its items
 * either as a fixed list (ItemsSource) or as the name of a property on each cell's data
 * (ItemsSourceField). When a combo or its display control initializes, UpdateComboValues finds the
 * row through the control's Tag and binds or assigns the list. Opening the drop-down limits the
 * cell to horizontal selection moves, and closing it restores all directions.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows {
	public  class SynchroGridComboCellEventArgs : SynchroGridCellEventArgs {
		public IList Values { get; set; }
	}
	public partial class ComboSynchroGridRow : SynchroGridRow {
		/// <summary>
		/// Static, so the dictionary is loaded once and shared by every combo row; the constructor
		/// reads its two templates by key.
		/// </summary>
		public static readonly ResourceDictionary GridResources = new ResourceDictionary { Source = new Uri("/SynchroStudio;component/Common/UI/Controls/SynchroGridRows/ComboSynchroGridRowResources.xaml", UriKind.Relative) };
		/// <summary>
		/// Used only when ItemsSourceField is null; every cell of the row then gets the same list.
		/// </summary>
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ComboSynchroGridRow), new PropertyMetadata(null));
		/// <summary>
		/// When set, this takes precedence over ItemsSource: it is a binding path resolved per
		/// cell.
		/// </summary>
		public static readonly DependencyProperty ItemsSourceFieldProperty = DependencyProperty.Register("ItemsSourceField", typeof(string), typeof(ComboSynchroGridRow), new PropertyMetadata(null));
		public static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register("DisplayMember", typeof(string), typeof(ComboSynchroGridRow));
		public static readonly DependencyProperty ValueMemberProperty = DependencyProperty.Register("ValueMember", typeof(string), typeof(ComboSynchroGridRow));
		public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ComboSynchroGridRow));
		public IEnumerable ItemsSource {
			get => (IEnumerable)GetValue(ItemsSourceProperty);
			set => SetValue(ItemsSourceProperty, value);
		}
		public string ItemsSourceField {
			get => (string)GetValue(ItemsSourceFieldProperty);
			set => SetValue(ItemsSourceFieldProperty, value);
		}
		public string DisplayMember {
			get => (string)GetValue(DisplayMemberProperty);
			set => SetValue(DisplayMemberProperty, value);
		}
		public string ValueMember {
			get => (string)GetValue(ValueMemberProperty);
			set => SetValue(ValueMemberProperty, value);
		}
		public DataTemplate ItemTemplate {
			get => (DataTemplate)GetValue(ItemTemplateProperty);
			set => SetValue(ItemTemplateProperty, value);
		}
		public ComboSynchroGridRow() {
			// Templates are assigned in the constructor, so values set on the row in XAML
			// afterwards can still replace them.
			CellTemplate = GridResources["DefaultComboCellTemplate"] as ControlTemplate;
			EditCellTemplate = GridResources["DefaultComboCellEditTemplate"] as ControlTemplate;
			IsCommitImmediately = true;
		}
	}
	public partial class ComboSynchroGridRowResources : ResourceDictionary, IComponentConnector, IStyleConnector {
		void CellCombo_PopupOpening(object sender, DevExpress.Xpf.Editors.OpenPopupEventArgs e) {
			DevExpress.Xpf.Editors.ComboBoxEdit cellCombo = sender as DevExpress.Xpf.Editors.ComboBoxEdit;
			if(cellCombo != null) {
				SynchroGridCell cell = cellCombo.TemplatedParent as SynchroGridCell;
				if (cell != null) {
					// While the drop-down is open, vertical moves are withheld from the cell;
					// CellCombo_PopupClosed allows them again.
					cell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.Horizontal;
				}
			}
    	}

		void CellCombo_Initialized(object sender, EventArgs e) {
			DevExpress.Xpf.Editors.ComboBoxEdit cellCombo = sender as DevExpress.Xpf.Editors.ComboBoxEdit;
			if (cellCombo != null) {
				// Fills the item list first, then gives the editor keyboard focus.
				UpdateComboValues(cellCombo);
			}
			cellCombo.Focus();
		}

		/// <summary>
		/// Does nothing unless the control's Tag holds the ComboSynchroGridRow. Only
		/// DisplayMemberContentControl and ComboBoxEdit are handled; other control types are left
		/// untouched.
		/// </summary>
		static void UpdateComboValues(Control cellCombo) {
			if (cellCombo != null && cellCombo.Tag is ComboSynchroGridRow) {
				ComboSynchroGridRow row = cellCombo.Tag as ComboSynchroGridRow;
				if (row.ItemsSourceField != null) {
					// A path-only binding resolves against the control's DataContext, so
					// ItemsSourceField "Options" lists the Options property of each cell's own
					// data.
					Binding b = new Binding(row.ItemsSourceField);
					if (cellCombo is DisplayMemberContentControl) {
						cellCombo.SetBinding(DisplayMemberContentControl.ItemsSourceProperty, b);
					}
					else if (cellCombo is DevExpress.Xpf.Editors.ComboBoxEdit) {
						cellCombo.SetBinding(DevExpress.Xpf.Editors.ComboBoxEdit.ItemsSourceProperty, b);
					}
				}
				else {
					// The row's list is assigned once here, so replacing row.ItemsSource later
					// does not reach controls that are already initialized.
					if (cellCombo is DisplayMemberContentControl) {
						(cellCombo as DisplayMemberContentControl).ItemsSource = row.ItemsSource;
					}
					else if (cellCombo is DevExpress.Xpf.Editors.ComboBoxEdit) {
						(cellCombo as DevExpress.Xpf.Editors.ComboBoxEdit).ItemsSource = row.ItemsSource;
					}
				}
			}
		}
		void CellCombo_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e) {
			DevExpress.Xpf.Editors.ComboBoxEdit cellCombo = sender as DevExpress.Xpf.Editors.ComboBoxEdit;
			if(cellCombo != null) {
				SynchroGridCell cell = cellCombo.TemplatedParent as SynchroGridCell;
				if(cell != null) {
					cell.AllowedMoveSelectionDirections = CellMoveSelectionDirection.All;
				}
			}
		}
		/// <summary>
		/// The display control gets its items the same way as the editor, but it is not focused.
		/// </summary>
		void CellComboContent_Initialized(object sender, EventArgs e) {
			DisplayMemberContentControl cellComboContent = sender as DisplayMemberContentControl;
			if(cellComboContent != null) {
				UpdateComboValues(cellComboContent);
			}
		}
	}
}
