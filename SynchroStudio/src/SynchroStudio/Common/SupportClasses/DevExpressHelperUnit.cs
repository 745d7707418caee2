/*
 * Static helpers and tables for building DevExpress WPF bar and ribbon menus. They cover product
 * names and site paths, export format tables, a Jet registry check, a site browser launcher and a
 * single-image glyph cache. CreateExportMenuItems turns the supported export types into buttons,
 * or into Full/Data Only submenus, wired to a shared click controller. The two
 * CreateSkinsMenuItems overloads hand a bar manager to a skin menu controller. The controllers and
 * the cached glyph live in static properties, so each Create call replaces the previous
 * controller. DestroyMenuItems, which also runs from the finalizer of any instance, clears them
 * for every caller.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;
using SynchroStudioCore.Common.SupportClasses;


namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// Every member except initialization and the finalizer is static; an instance serves only to
    /// run those two.
    /// </summary>
    public class DevExpressHelperUnit
    {
        
        public static readonly string sdxFirstSelectedSkinName = "Office2013White";
		
		public static void FindSkinResFile()
		{
		}
		
		#region Static URL Constants
		/// <summary>
		/// Base address that Browse puts in front of the relative paths below.
		/// </summary>
		public static readonly string dxStartURL = "http://www.devexpress.com/";
		public static readonly string dxDownloadURL = "Downloads";
		public static readonly string dxSupportURL = "Support/Center";
		public static readonly string dxProductsURL = "Products/VCL/";
		public static readonly string dxMyDXURL = "ClientCenter";
		#endregion
		#region Static URL Builder Constants
		public static readonly int dxMegaDemoProductIndex = -1;
		#endregion
		#region Static Products Constants
		public static readonly string dxBarsPath = "ExBars";
		public static readonly string dxRibbonPath = "ExBars/Ribbon.xml";
		public static readonly string dxDockingPath = "ExBars/DockingLib.xml";
		public static readonly string dxDBTreeViewPath = "ExDBTree";
		public static readonly string dxFlowChartPath = "ExFlowChart";
		public static readonly string dxGridPath = "ExQuantumGrid";
		public static readonly string dxLayoutControlPath = "ExLayoutControl";
		public static readonly string dxLocalizerPath = "Subscription/WhatsNewBuild40/index.xml#autolist1";
		public static readonly string dxMasterViewPath = "ExMasterView";
		public static readonly string dxNavBarPath = "ExNavBar";
		public static readonly string dxOrgChartPath = "ExOrgChart";
		public static readonly string dxPivotGridPath = "ExPivotGrid";
		public static readonly string dxPrintingSystemPath = "ExPrintingSystem";
		public static readonly string dxSchedulerPath = "ExScheduler";
		public static readonly string dxSkinsPath = "ExSkins";
		public static readonly string dxSpellCheckerPath = "ExSpellChecker";
		public static readonly string dxSpreadSheetPath = "ExSpreadSheet";
		public static readonly string dxTreeListPath = "ExQuantumTreeList";
		public static readonly string dxVerticalGridPath = "ExVerticalGrid";
		public static readonly string dxTileControlPath = "ExTileControl";
		public static readonly string dxSpreadSheet2Path = "ExSpreadSheet";
		public static readonly string dxMapControlPath = "ExMapControl";
		public static readonly string dxGaugeControlPath = "ExGauges";
		public static readonly string dxRichEditControlPath = "Subscriptions/New-2015-1.xml?product=vcl#exrichedit";
		public static readonly string dxPDFViewerPath = string.Empty;
		public static readonly string dxBarsProductName = "ExpressBars";
		public static readonly string dxRibbonProductName = "ExpressRibbon";
		public static readonly string dxDockingProductName = "ExpressDocking";
		public static readonly string dxDBTreeViewProductName = "ExpressDBTreeView";
		public static readonly string dxFlowChartProductName = "ExpressFlowChart";
		public static readonly string dxGridProductName = "ExpressQuantumGrid";
		public static readonly string dxLayoutControlProductName = "ExpressLayoutControl";
		public static readonly string dxLocalizerProductName = "ExpressLocalizer";
		public static readonly string dxMasterViewProductName = "ExpressMasterView";
		public static readonly string dxNavBarProductName = "ExpressNavBar";
		public static readonly string dxOrgChartProductName = "ExpressOrgChart";
		public static readonly string dxPivotGridProductName = "ExpressPivotGrid";
		public static readonly string dxPrintingSystemProductName = "ExpressPrintingSystem";
		public static readonly string dxSchedulerProductName = "ExpressScheduler";
		public static readonly string dxSkinsProductName = "ExpressSkinsLibrary";
		public static readonly string dxSpellCheckerProductName = "ExpressSpellChecker";
		public static readonly string dxSpreadSheetProductName = "ExpressSpreadSheet";
		public static readonly string dxTreeListProductName = "ExpressQuantumTreeList";
		public static readonly string dxVerticalGridProductName = "ExpressVerticalGrid";
		public static readonly string dxTileControlProductName = "ExpressTileControl";
		public static readonly string dxSpreadSheet2ProductName = "ExpressSpreadSheet";
		public static readonly string dxMapControlProductName = "ExpressMapControl";
		public static readonly string dxGaugeControlProductName = "ExpressGaugeControl";
		public static readonly string dxRichEditControlProductName = "ExpressRichEditControl";
		public static readonly string dxPDFViewerProductName = "ExpressPDFViewer";
		/// <summary>
		/// Each index constant gives a product's position in dxProductNames and
		/// dxProductRelativeURLs. Both arrays must keep this order, and dxLastProductIndex must
		/// stay equal to the highest index, 24.
		/// </summary>
		public static readonly int dxBarsIndex = 0;
		public static readonly int dxRibbonIndex = 1;
		public static readonly int dxDockingIndex = 2;
		public static readonly int dxDBTreeViewIndex = 3;
		public static readonly int dxFlowChartIndex = 4;
		public static readonly int dxGridIndex = 5;
		public static readonly int dxLayoutControlIndex = 6;
		public static readonly int dxLocalizerIndex = 7;
		public static readonly int dxMasterViewIndex = 8;
		public static readonly int dxNavBarIndex = 9;
		public static readonly int dxOrgChartIndex = 10;
		public static readonly int dxPivotGridIndex = 11;
		public static readonly int dxPrintingSystemIndex = 12;
		public static readonly int dxSchedulerIndex = 13;
		public static readonly int dxSkinsIndex = 14;
		public static readonly int dxSpellCheckerIndex = 15;
		public static readonly int dxSpreadSheetIndex = 16;
		public static readonly int dxTreeListIndex = 17;
		public static readonly int dxVerticalGridIndex = 18;
		public static readonly int dxTileControlIndex = 19;
		public static readonly int dxSpreadSheet2Index = 20;
		public static readonly int dxMapControlIndex = 21;
		public static readonly int dxGaugeControlIndex = 22;
		public static readonly int dxRichEditControlIndex = 23;
		public static readonly int dxPDFViewerIndex = 24;
		public static readonly int dxLastProductIndex = dxPDFViewerIndex;
		/// <summary>
		/// Parallel to dxProductRelativeURLs: entry k of both arrays describes product index k. The
		/// two spreadsheet entries share the same name and the same path.
		/// </summary>
		public static readonly string[] dxProductNames = new string[] {dxBarsProductName, dxRibbonProductName, dxDockingProductName, dxDBTreeViewProductName, dxFlowChartProductName, dxGridProductName, dxLayoutControlProductName, dxLocalizerProductName, dxMasterViewProductName, dxNavBarProductName, dxOrgChartProductName, dxPivotGridProductName, dxPrintingSystemProductName, dxSchedulerProductName, dxSkinsProductName, dxSpellCheckerProductName, dxSpreadSheetProductName, dxTreeListProductName, dxVerticalGridProductName, dxTileControlProductName, dxSpreadSheet2ProductName, dxMapControlProductName, dxGaugeControlProductName, dxRichEditControlProductName, dxPDFViewerProductName};
		public static readonly string[] dxProductRelativeURLs = new string[] {dxBarsPath, dxRibbonPath, dxDockingPath, dxDBTreeViewPath, dxFlowChartPath, dxGridPath, dxLayoutControlPath, dxLocalizerPath, dxMasterViewPath, dxNavBarPath, dxOrgChartPath, dxPivotGridPath, dxPrintingSystemPath, dxSchedulerPath, dxSkinsPath, dxSpellCheckerPath, dxSpreadSheetPath, dxTreeListPath, dxVerticalGridPath, dxTileControlPath, dxSpreadSheet2Path, dxMapControlPath, dxGaugeControlPath, dxRichEditControlPath, dxPDFViewerPath};
		#endregion
		
		#region Static MDAC/JET Constants
		public static readonly string ThereIsNoMDACMessage = "Unable to execute this application. You do not have the most recent version of MDAC and Jet 4 installed. Please visit microsoft.com to obtain the most recent libraries.";
		#endregion

		#region Generic Export Constants
		/// <summary>
		/// Equals the number of TSupportedExportType values, because GetValues returns one element
		/// per value and its upper bound is count − 1. Data Only menu entries add this to the
		/// type's index so their tags never collide with Full entries; with 6 values, the Data Only
		/// entry for index 2 gets tag 8.
		/// </summary>
		public static readonly int dxExportDataOnlyFirstTypeIndex = Enum.GetValues(typeof(TSupportedExportType)).GetUpperBound(0) + 1;
		/// <summary>
		/// The six export arrays are parallel and indexed by (int)TSupportedExportType, so every
		/// array must list its entries in the enum's order.
		/// </summary>
		public static readonly string[] SupportedExportNames = new string[]
		{
			"&HTML", 
			"&XML", 
			"X&LS", 
			"XL&SX", 
			"&PDF",
			"&Text" 
		};
		public static readonly string[] SupportedExportDescriptions = new string[]
		{
			"Web Page", 
			"XML File", 
			"Microsoft Excel 97-2003", 
			"Microsoft Excel 2007 or later", 
			"Adobe Portable Document Format",
			"Plain Text" 
		};
		public static readonly string[] SupportedExportImageNames = new string[]
		{
			"ExportToHTML", 
			"ExportToXML", 
			"ExportToXLS", 
			"ExportToXLSX", 
			"ExportToPDF", 
			"ExportToText" 
		};
		public static readonly string[] SupportedExportHints = new string[]
		{
			"Export to HTML", 
			"Export to XML", 
			"Export to Excel 97-2003", 
			"Export to Excel 2007 or later", 
			"Export to PDF",
			"Export to Text" 
		};
		public static readonly string[] SupportedExportExtensions = new string[]
		{
			".html",
			".xml", 
			".xls", 
			".xlsx", 
			".pdf", 
			".txt" 
		};
		/// <summary>
		/// Save-dialog filters in the usual description|pattern form, one per export type.
		/// </summary>
		public static readonly string[] SupportedExportSaveDialogFilters = new string[]
		{
			"HTML Files (*.html)|*.html",
			"XML Files (*.xml)|*.xml", 
			"Microsoft Excel 97-2003 Files (*.xls)|*.xls", 
			"Microsoft Excel 2007 (or later) Files (*.xlsx)|*.xlsx", 
			"PDF Documents (*.pdf)|*.pdf;", 
			"Plain Text Files (*.txt)|*.txt"
		};
		/// <summary>
		/// Click controller shared by every export menu item; CreateExportMenuItems replaces it and
		/// points its FOnExport at the export callback.
		/// </summary>
		public static TdxExportMenuItemClickController FExportMenuItemClickController { get; set; } = new TdxExportMenuItemClickController();
		#endregion

		#region Skins Menu Categories
		public static readonly int dxSkinMenuCategory = 3;
		#endregion
		#region Skins Constants
		/// <summary>
		/// Skin controllers for the navigation-bar and ribbon layouts; each CreateSkinsMenuItems
		/// overload replaces one of them.
		/// </summary>
		public static TdxSkinMenuController FSkinMenuController { get; set; } = new TdxSkinMenuController();
		public static TdxRibbonSkinMenuController FRibbonSkinMenuController { get; set; } = new TdxRibbonSkinMenuController();
		/// <summary>
		/// Value returned by GetSkinResFileName; empty until something assigns it.
		/// </summary>
		public static string FSkinResFileName { get; set; } = string.Empty;
		#endregion
		#region Utility Methods
		private delegate int HasJet_GetMajorVersion(string ASt);
		/// <summary>
		/// Returns true when the Jet key under HKLM has a subkey whose name starts with a number of
		/// 4 or more. Returns false when the key is missing or no subkey qualifies.
		/// </summary>
		public static bool HasJet()
		{
			bool a = false;
			TStrings FListOfSubKeys = new TStrings();
			int i = 0;
			HasJet_GetMajorVersion GetMajorVersion = null;
			// Parses the run of leading digits: "4.0" gives 4, "3.51" gives 3, and a name that
			// does not start with a digit gives 0. A digit run too large for an int makes
			// Convert.ToInt32 throw.
			GetMajorVersion = delegate(string ASt)
			{
				int majorVersion = 0;
				string b = string.Empty;
				int j = 0;
				if(ASt != string.Empty)
				{
					b = string.Empty;
					// j counts from 1, hence ASt[j - 1]; the loop stops at the first character
					// outside '0'..'9'.
					for(j = 1; (j <= ASt.Length) && new Range<char>('0', '9').Contains(ASt[j - 1]); j++)
					{
						b += ASt[j - 1].ToString();
					}
					if(b != string.Empty)
					{
						majorVersion = Convert.ToInt32(b);
					}
				}
				return majorVersion;
			};
			a = false;
			FListOfSubKeys = new TStringList();
			try
			{
				// OpenSubKey returns null when the key does not exist, which leaves the result
				// false.
				using(var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"\SOFTWARE\Microsoft\Jet"))
				{
					if(regKey != null)
					{
						((List<Note>)FListOfSubKeys).AddRange(regKey.GetSubKeyNames().Select(x => new Note(x, x)));
						for(i = 0; i <= FListOfSubKeys.Count - 1; i++)
						{
							// Stops at the first subkey whose leading number is 4 or more.
							if(GetMajorVersion(Convert.ToString(FListOfSubKeys.Get(i))) >= 4)
							{
								a = true;
								break;
							}
						}
					}
				}
			}
			finally
			{
				FListOfSubKeys = null;
			}
			return a;
		}
		#region Browse
		/// <summary>
		/// Builds the page address from dxStartURL and the matching relative path, then opens it
		/// with Process.Start. An enum value with no case leaves the address empty.
		/// </summary>
		public static void Browse(dxSitePage ASitePage)
		{
			string startPage = string.Empty;
			switch(ASitePage)
			{
				case dxSitePage.spProducts:
				{
					startPage = dxStartURL + dxProductsURL + dxProductRelativeURLs[dxMegaDemoProductIndex];
					break;
				}
				case dxSitePage.spDownload:
				{
					startPage = dxStartURL + dxDownloadURL;
					break;
				}
				case dxSitePage.spSupport:
				{
					startPage = dxStartURL + dxSupportURL;
					break;
				}
				case dxSitePage.spInformation:
				{
					startPage = dxStartURL;
					break;
				}
				case dxSitePage.spProductList:
				{
					startPage = dxStartURL + dxProductsURL;
					break;
				}
				case dxSitePage.spMyDX:
				{
					startPage = dxStartURL + dxMyDXURL;
					break;
				}
			}
			System.Diagnostics.Process.Start(startPage);
		}
		#endregion
		#region GetGlyphFromResource
		/// <summary>
		/// Last image loaded by GetGlyphFromResource, reused while the same name is requested.
		/// </summary>
		public static BitmapImage FSmartImage { get; set; }

        /// <summary>
        /// Returns the cached image when its UriSource equals the requested name; otherwise loads a
        /// new image and caches it. Only one image is cached, so alternating names reload each
        /// time. AGlyphName must be an absolute URI string, because new Uri(string) rejects
        /// relative ones.
        /// </summary>
        public static BitmapImage GetGlyphFromResource(string AGlyphName)
		{
			BitmapImage result = new BitmapImage();
			if(FSmartImage == null || FSmartImage.UriSource != new Uri(AGlyphName))
			{
				FSmartImage = new BitmapImage(new Uri(AGlyphName));
			}
			return FSmartImage;
		}
		#endregion
		#endregion
		#region Generic Export Methods
		#region AddButton
		/// <summary>
		/// Creates a button, registers it with the bar manager, sets its caption and tag, routes
		/// its ItemClick to the controller's handler, and links it under ASubItem.
		/// </summary>
		public static BarButtonItem AddButton(BarManager ABarManager, 
			BarSubItem ASubItem, TdxBarMenuItemClickController AController, string ACaption, int ATag, bool AHasSeparator = false)
		{
			BarButtonItem result = new BarButtonItem();
			ABarManager.Items.Add(result);
			result.Content = ACaption;
			result.ItemClick += new ItemClickEventHandler(AController.MenuItemClickHandler);
			result.Tag = ATag;
			ASubItem.ItemLinks.Add(result);
			return result;
		}
		#endregion
		
		#region InitBarItem
		/// <summary>
		/// Sets caption, description and tag, and sets the small and large glyphs when their names
		/// are not empty. The item is linked into AIemLinks only when no link there already points
		/// to it, because AddSubItem and AddLargeButton add the link before calling this.
		/// </summary>
		public static void InitBarItem(BarItem ABarItem, BarItemLinkCollection AIemLinks, 
			string ACaption, int ATag, 
			string AGlyphName = "", string ALargeGlyphName = "", string ADescripiton = "", bool AHasSeparator = false)
		{
			BitmapImage smallGlyph = new BitmapImage();
			ABarItem.Content = ACaption;
			ABarItem.Description = ADescripiton;
			if(AGlyphName != string.Empty)
			{
				// A later call may replace the shared cached image, but this item keeps the image
				// object it was given.
				smallGlyph = GetGlyphFromResource(AGlyphName);
				ABarItem.Glyph = smallGlyph;
                smallGlyph = null;
			}
			if(ALargeGlyphName != string.Empty)
			{
				smallGlyph = GetGlyphFromResource(ALargeGlyphName);
				ABarItem.LargeGlyph = smallGlyph;
                smallGlyph = null;
            }
			ABarItem.Tag = ATag;
			if(!AIemLinks.OfType<BarItemLink>().Any(l => l.Item == ABarItem))
			{
				AIemLinks.Add(ABarItem);
			}
		}
		#endregion
		#region AddSubitem
		/// <summary>
		/// Adds a new submenu to AIemLinks and initializes it; the duplicate check in InitBarItem
		/// keeps it from being linked twice.
		/// </summary>
		public static BarSubItem AddSubItem(BarItemLinkCollection AIemLinks, string ACaption, int ATag, string AGlyphName = "", string ALargeGlyphName = "", string ADescripiton = "", bool AHasSeparator = false)
		{
			BarSubItem result = new BarSubItem();
			AIemLinks.Add(result);
			InitBarItem(result, AIemLinks, ACaption, ATag, AGlyphName, ALargeGlyphName, ADescripiton, AHasSeparator);
			return result;
		}
		#endregion
		#region AddLargeButton
		/// <summary>
		/// Like AddSubItem but creates a button; no click handler is attached here, so callers
		/// attach their own.
		/// </summary>
		public static BarButtonItem AddLargeButton(BarItemLinkCollection AIemLinks, string ACaption, int ATag, string AGlyphName = "", string ALargeGlyphName = "", string ADescripiton = "", bool AHasSeparator = false)
		{
			BarButtonItem result = new BarButtonItem();
			AIemLinks.Add(result);
			InitBarItem(result, AIemLinks, ACaption, ATag, AGlyphName, ALargeGlyphName, ADescripiton, AHasSeparator);
			return result;
		}
		#endregion
		#region CreateExportMenuItems
		/// <summary>
		/// Rebuilds the export menu. A new shared controller is bound to AExportMethod. Each type
		/// in ASupportedExport then gets a large button with a hint or, if it is also in
		/// ADataOnlySupportedExport, a submenu with Full (tag i) and Data Only (tag
		/// dxExportDataOnlyFirstTypeIndex + i) buttons. Each top entry goes on ABar, and also under
		/// ASubItem when that is not null.
		/// </summary>
		public static void CreateExportMenuItems(BarManager ABarManager, Bar ABar, BarSubItem ASubItem, TExportEvent AExportMethod, List<TSupportedExportType> ASupportedExport, List<TSupportedExportType> ADataOnlySupportedExport)
		{
            new ToolTip();
            TSupportedExportType i = TSupportedExportType.setHTML;
			FExportMenuItemClickController = new TdxExportMenuItemClickController();
			FExportMenuItemClickController.FOnExport = AExportMethod;
			// The bounds are positions in the GetValues array cast to the enum, so the loop walks
			// the values 0 to count − 1. This works only when the enum values run consecutively
			// from 0 in the order of the export arrays.
			for(i = (TSupportedExportType) Enum.GetValues(typeof(TSupportedExportType)).GetLowerBound(0); i <= (TSupportedExportType) Enum.GetValues(typeof(TSupportedExportType)).GetUpperBound(0); i++)
			{
				if(ASupportedExport.Contains(i))
				{
					if(ADataOnlySupportedExport.Contains(i))
					{
						// The submenu itself gets no click handler; only its Full and Data Only
						// children report clicks.
						BarSubItem exportMenuItem = AddSubItem(ABar.ItemLinks, SupportedExportNames[(int) i], (int) i, SupportedExportImageNames[(int) i] + "_16x16", SupportedExportImageNames[(int) i] + "_32x32", SupportedExportDescriptions[(int) i]);
						if(ASubItem != null)
						{
							ASubItem.ItemLinks.Add(exportMenuItem);
						}
						BarButtonItem subItem = AddLargeButton(exportMenuItem.ItemLinks, "Full", (int) i);
						subItem.ItemClick += new ItemClickEventHandler(FExportMenuItemClickController.MenuItemClickHandler);
						subItem = AddLargeButton(exportMenuItem.ItemLinks, "Data Only", dxExportDataOnlyFirstTypeIndex + (int) i);
						subItem.ItemClick += new ItemClickEventHandler(FExportMenuItemClickController.MenuItemClickHandler);
					}
					else
					{
						BarButtonItem exportMenuItem = AddLargeButton(ABar.ItemLinks, SupportedExportNames[(int) i], (int) i, SupportedExportImageNames[(int) i] + "_16x16", SupportedExportImageNames[(int) i] + "_32x32", SupportedExportDescriptions[(int) i]);
						if(ASubItem != null)
						{
							ASubItem.ItemLinks.Add(exportMenuItem);
						}
						exportMenuItem.ItemClick += new ItemClickEventHandler(FExportMenuItemClickController.MenuItemClickHandler);
						exportMenuItem.Hint = SupportedExportHints[(int) i];
					}
				}
			}
		}
		#endregion
		#region CreateSkinsMenuItems
		/// <summary>
		/// Builds the skin menu under AViewSubItem with a new controller that holds the bar manager
		/// and navigation bar.
		/// </summary>
		public static void CreateSkinsMenuItems(BarManager ABarManager, BarSubItem AViewSubItem, NavigationManager ANavBar)
		{
			FSkinMenuController = new TdxSkinMenuController();
			FSkinMenuController.FBarManager = ABarManager;
			FSkinMenuController.FNavBar = ANavBar;
			FSkinMenuController.BuildMenu(AViewSubItem);
		}
		#endregion
		#region CreateSkinsMenuItems
		/// <summary>
		/// Ribbon variant: builds the skin menu on ABar with a new ribbon controller, with no
		/// navigation bar attached.
		/// </summary>
		public static void CreateSkinsMenuItems(BarManager ABarManager, Bar ABar, RibbonControl ARibbon)
		{
			FRibbonSkinMenuController = new TdxRibbonSkinMenuController();
			FRibbonSkinMenuController.FBarManager = ABarManager;
			FRibbonSkinMenuController.FRibbon = ARibbon;
			FRibbonSkinMenuController.FNavBar = null;
			FRibbonSkinMenuController.BuildMenuEx(ABar);
		}
		#endregion
		#region GetSkinResFileName
		public static string GetSkinResFileName()
		{
			string result = string.Empty;
			return FSkinResFileName;
		}
		#endregion
		#region SetNavBarStyle
		public static void SetNavBarStyle(NavigationManager ANavBar)
		{
		}
		#endregion
		#region DestroyMenuItems
		/// <summary>
		/// Drops the three shared controllers, which stay null until the matching Create method
		/// runs again. Menu items built earlier still reach their old controllers through their
		/// click delegates.
		/// </summary>
		public static void DestroyMenuItems()
		{
			FSkinMenuController = null; 
			FRibbonSkinMenuController = null;
			FExportMenuItemClickController = null;
		}
		#endregion
		#endregion
		/// <summary>
		/// Instance entry point that runs the skin resource file lookup.
		/// </summary>
		public void initialization()
		{
			FindSkinResFile();
		}
		
		/// <summary>
		/// Runs when any instance is collected and clears static state shared by all callers,
		/// including the cached glyph.
		/// </summary>
		~DevExpressHelperUnit()
		{
			DevExpressHelperUnit.DestroyMenuItems();
			FSmartImage = null;
		}
    }
}
