/*
 * Edits a report's page layout through bindable properties that mirror one TReportFormat object:
 * the eight header and footer texts, their fonts, the body font, row shading, horizontal lines,
 * colours, picture display and the first page number. The constructor stores the format and calls
 * ReadSettingsFromFormat to copy its values into the properties. After that the properties change
 * without touching the format until ApplySettings writes every one of them back. ResetToDefault
 * reloads the format and re-reads it. SetFont opens a font dialog, limited to report fonts and
 * sizes, for one of nine font properties chosen by name through the FontProperties table.
 */
using DevExpress.Xpf.Grid;
using Microsoft.Extensions.DependencyInjection;
using SynchroStudio.Commands;
using SynchroStudio.Common;
using SynchroStudio.Common.Extensions;
using SynchroStudio.Common.Reports;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.DataSetManager;
using SynchroStudio.Properties;
using SynchroStudio.Synchro.Models.Reports;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.ProjectDatabase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows.Media;
using SynchroStudio.Common.Constants;

namespace SynchroStudio.Synchro.ViewModels.Reports
{
    public class ReportSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Maps each font property's name to a setter and getter pair, so SetFont can reach the
        /// property named by its command parameter. The keys must match the strings the view passes
        /// and the property names exactly. The lambdas go through the public setters, so a change
        /// made this way raises PropertyChanged like a binding would.
        /// </summary>
        private readonly IReadOnlyDictionary<String, (Action<FontInfo> Set, Func<FontInfo> Get)> FontProperties;
        /// <summary>
        /// The format being edited. It is read only by ReadSettingsFromFormat and changed here only
        /// by ApplySettings and the ReadFromIni call in ResetToDefault. Its header array holds the
        /// eight texts in slots 0 to 7, and its five font arrays hold nine parallel entries, with
        /// slot 0 for the body.
        /// </summary>
        private TReportFormat _reportFormat;
        /// <summary>
        /// Macro strings offered for the header and footer texts, copied at construction from
        /// MessageConstants.ReportSettingsMacrosStrings; nothing in this class expands them.
        /// </summary>
        public ObservableCollection<string> HeaderFooterMacros { get; }
        private eReportDisplay _pictureDisplayOption;
        /// <summary>
        /// Mirrors the format's Display value. Like every property below, its setter stores the
        /// value and raises PropertyChanged with a literal name even when the value is unchanged,
        /// so a renamed property needs its string renamed too.
        /// </summary>
        public eReportDisplay PictureDisplayOption 
        {
            get { return _pictureDisplayOption; }
            set 
            {
                _pictureDisplayOption = value;
                OnPropertyChanged("PictureDisplayOption");
            }
        }

        private bool _shadeRows;
        /// <summary>
        /// Mirrors whether the toAlternateRows flag is in the format's graphOptions.
        /// </summary>
        public bool ShadeRows 
        {
            get { return _shadeRows; }
            set 
            {
                _shadeRows = value;
                OnPropertyChanged("ShadeRows");
            }
        }

        private bool _includeHorizontalLines;
        /// <summary>
        /// Mirrors whether the toInternalHorizontalEdges flag is in the format's graphOptions.
        /// </summary>
        public bool IncludeHorizontalLines
        {
            get { return _includeHorizontalLines; }
            set 
            {
                _includeHorizontalLines = value;
                OnPropertyChanged("IncludeHorizontalLines");
            }
        }

        private Color _headerRowColor;
        /// <summary>
        /// Stored in slot 0 of the format's shadeColors.
        /// </summary>
        public Color HeaderRowColor
        {
            get { return _headerRowColor; }
            set
            {
                _headerRowColor = value;
                OnPropertyChanged("HeaderRowColor");
            }
        }

        private Color _shadeColor;
        /// <summary>
        /// Stored in slot 1 of the format's shadeColors.
        /// </summary>
        public Color ShadeColor
        {
            get { return _shadeColor; }
            set
            {
                _shadeColor = value;
                OnPropertyChanged("ShadeColor");
            }
        }

        private bool _skipUnrelatedRows;
        public bool SkipUnrelatedRows 
        {
            get { return _skipUnrelatedRows; }
            set 
            {
                _skipUnrelatedRows = value;
                OnPropertyChanged("SkipUnrelatedRows");
            }
        }

        private int _firstPageNumber;
        /// <summary>
        /// Copied to and from the format's page1 with no range check, so zero or negative values
        /// pass through unchanged.
        /// </summary>
        public int FirstPageNumber
        {
            get { return _firstPageNumber; }
            set 
            {
                _firstPageNumber = value;
                OnPropertyChanged("FirstPageNumber");
            }
        }

        private string _headerTopLeftString;
        /// <summary>
        /// Header slot 0. The four header strings use slots 0 to 3 in the order top-left,
        /// top-right, bottom-left, bottom-right, running across each row.
        /// </summary>
        public string HeaderTopLeftString 
        {
            get { return _headerTopLeftString; }
            set 
            {
                _headerTopLeftString = value;
                OnPropertyChanged("HeaderTopLeftString");
            }
        }

        private FontInfo _headerTopLeftFont;
        /// <summary>
        /// Font slot 1. Header fonts use slots 1 to 4 in the order top-left, bottom-left,
        /// top-right, bottom-right, running down each column. This differs from the order of the
        /// header strings.
        /// </summary>
        public FontInfo HeaderTopLeftFont
        {
            get { return _headerTopLeftFont; }
            set
            {
                _headerTopLeftFont = value;
                OnPropertyChanged("HeaderTopLeftFont");
            }
        }

        private string _headerTopRightString;
        public string HeaderTopRightString
        {
            get { return _headerTopRightString; }
            set
            {
                _headerTopRightString = value;
                OnPropertyChanged("HeaderTopRightString");
            }
        }

        private FontInfo _headerTopRightFont;
        public FontInfo HeaderTopRightFont
        {
            get { return _headerTopRightFont; }
            set
            {
                _headerTopRightFont = value;
                OnPropertyChanged("HeaderTopRightFont");
            }
        }

        private string _headerBottomLeftString;
        public string HeaderBottomLeftString
        {
            get { return _headerBottomLeftString; }
            set
            {
                _headerBottomLeftString = value;
                OnPropertyChanged("HeaderBottomLeftString");
            }
        }

        private FontInfo _headerBottomLeftFont;
        public FontInfo HeaderBottomLeftFont
        {
            get { return _headerBottomLeftFont; }
            set
            {
                _headerBottomLeftFont = value;
                OnPropertyChanged("HeaderBottomLeftFont");
            }
        }

        private string _headerBottomRightString;
        public string HeaderBottomRightString
        {
            get { return _headerBottomRightString; }
            set
            {
                _headerBottomRightString = value;
                OnPropertyChanged("HeaderBottomRightString");
            }
        }

        private FontInfo _headerBottomRightFont;
        public FontInfo HeaderBottomRightFont
        {
            get { return _headerBottomRightFont; }
            set
            {
                _headerBottomRightFont = value;
                OnPropertyChanged("HeaderBottomRightFont");
            }
        }

        private string _footerTopLeftString;
        /// <summary>
        /// Footer strings use header slots 4 to 7 in the order top-left, top-right, bottom-left,
        /// bottom-right.
        /// </summary>
        public string FooterTopLeftString
        {
            get { return _footerTopLeftString; }
            set
            {
                _footerTopLeftString = value;
                OnPropertyChanged("FooterTopLeftString");
            }
        }

        private FontInfo _footerTopLeftFont;
        /// <summary>
        /// Footer fonts use slots 5 to 8 in the order top-left, bottom-left, top-right,
        /// bottom-right.
        /// </summary>
        public FontInfo FooterTopLeftFont
        {
            get { return _footerTopLeftFont; }
            set
            {
                _footerTopLeftFont = value;
                OnPropertyChanged("FooterTopLeftFont");
            }
        }

        private string _footerTopRightString;
        public string FooterTopRightString
        {
            get { return _footerTopRightString; }
            set
            {
                _footerTopRightString = value;
                OnPropertyChanged("FooterTopRightString");
            }
        }

        private FontInfo _footerTopRightFont;
        public FontInfo FooterTopRightFont
        {
            get { return _footerTopRightFont; }
            set
            {
                _footerTopRightFont = value;
                OnPropertyChanged("FooterTopRightFont");
            }
        }

        private string _footerBottomLeftString;
        public string FooterBottomLeftString
        {
            get { return _footerBottomLeftString; }
            set
            {
                _footerBottomLeftString = value;
                OnPropertyChanged("FooterBottomLeftString");
            }
        }

        private FontInfo _footerBottomLeftFont;
        public FontInfo FooterBottomLeftFont
        {
            get { return _footerBottomLeftFont; }
            set
            {
                _footerBottomLeftFont = value;
                OnPropertyChanged("FooterBottomLeftFont");
            }
        }

        private string _footerBottomRightString;
        public string FooterBottomRightString
        {
            get { return _footerBottomRightString; }
            set
            {
                _footerBottomRightString = value;
                OnPropertyChanged("FooterBottomRightString");
            }
        }

        private FontInfo _footerBottomRightFont;
        public FontInfo FooterBottomRightFont
        {
            get { return _footerBottomRightFont; }
            set
            {
                _footerBottomRightFont = value;
                OnPropertyChanged("FooterBottomRightFont");
            }
        }

        private FontInfo _bodyFont;
        /// <summary>
        /// Font slot 0 in the format's font arrays.
        /// </summary>
        public FontInfo BodyFont
        {
            get { return _bodyFont; }
            set
            {
                _bodyFont = value;
                OnPropertyChanged("BodyFont");
            }
        }

        /// <summary>
        /// Runs SetFont with the command parameter, which should be one of the FontProperties keys.
        /// </summary>
        public RelayCommand SetFontCommand { get; set; }
        public RelayCommand ResetToDefaultCommand { get; set; }
        /// <summary>
        /// The format must be non-null, because ReadSettingsFromFormat reads from it before the
        /// constructor returns.
        /// </summary>
        public ReportSettingsViewModel(TReportFormat reportFormat)
        { 
            _reportFormat = reportFormat;
            // Built before any command exists, so SetFont always finds the table filled. The
            // lambdas capture this instance, so each entry reads and writes the current property
            // value rather than a copy taken here.
            FontProperties = new Dictionary<string, (Action<FontInfo> Set, Func<FontInfo> Get)>
            {
                { "HeaderTopLeftFont", (x => HeaderTopLeftFont = x, () => HeaderTopLeftFont) },
                { "HeaderTopRightFont", (x => HeaderTopRightFont = x, () => HeaderTopRightFont) },
                { "HeaderBottomLeftFont", (x => HeaderBottomLeftFont = x, () => HeaderBottomLeftFont) },
                { "HeaderBottomRightFont", (x => HeaderBottomRightFont = x, () => HeaderBottomRightFont) },
                { "FooterTopLeftFont", (x => FooterTopLeftFont = x, () => FooterTopLeftFont) },
                { "FooterTopRightFont", (x=>FooterTopRightFont = x, ()=> FooterTopRightFont) },
                { "FooterBottomLeftFont", (x=>FooterBottomLeftFont = x, ()=> FooterBottomLeftFont) },
                { "FooterBottomRightFont", (x=>FooterBottomRightFont = x, ()=> FooterBottomRightFont) },
                { "BodyFont", (x=>BodyFont = x, ()=> BodyFont) }
            };
            // Once this runs, every property holds the format's values before the view can bind to
            // the commands or the macro list.
            ReadSettingsFromFormat();
            SetFontCommand = new RelayCommand(SetFont);
            ResetToDefaultCommand = new RelayCommand(ResetToDefault);
            HeaderFooterMacros = new ObservableCollection<string>(MessageConstants.ReportSettingsMacrosStrings);
        }

        /// <summary>
        /// Discards the current edits in favour of the reloaded format values, without calling
        /// ApplySettings.
        /// </summary>
        public void ResetToDefault()
        {
            // The reload acts on the format object itself. The re-read below must follow, or the
            // properties would keep showing the old values.
            _reportFormat.ReadFromIni(true);
            ReadSettingsFromFormat();
        }
        /// <summary>
        /// Overwrites every property from the format, raising PropertyChanged for each, so any
        /// edits not yet applied are lost. It indexes header slots 0 to 7, shadeColors 0 to 1 and
        /// the font arrays 0 to 8 without checks, so the format must supply arrays at least that
        /// long.
        /// </summary>
        public void ReadSettingsFromFormat() 
        {
            FirstPageNumber = _reportFormat.page1;
            HeaderTopLeftString = _reportFormat.header[0];
            HeaderTopRightString = _reportFormat.header[1];
            HeaderBottomLeftString = _reportFormat.header[2];
            HeaderBottomRightString = _reportFormat.header[3];
            FooterTopLeftString = _reportFormat.header[4];
            FooterTopRightString = _reportFormat.header[5];
            FooterBottomLeftString = _reportFormat.header[6];
            FooterBottomRightString = _reportFormat.header[7];
            PictureDisplayOption = _reportFormat.Display;
            // Contains turns each set membership into a checkbox state; ApplySettings reverses
            // this with Include and Exclude.
            ShadeRows = _reportFormat.graphOptions.Contains(TGraphOptionsEnum.toAlternateRows);
            IncludeHorizontalLines = _reportFormat.graphOptions.Contains(TGraphOptionsEnum.toInternalHorizontalEdges);
            HeaderRowColor = _reportFormat.shadeColors[0];
            ShadeColor = _reportFormat.shadeColors[1];
            SkipUnrelatedRows = _reportFormat.SkipUnrelatedRows;
            // Each FontInfo is rebuilt from the five parallel arrays at one index. Brush,
            // strikeout and underline are fixed to black and off, and ApplySettings stores none of
            // them, so those three never round-trip through the format.
            BodyFont = new FontInfo
            {
                Font = new Typeface(new FontFamily(_reportFormat.FontNames[0]), _reportFormat.FontStyles[0], _reportFormat.FontWeights[0], _reportFormat.FontStretches[0]),
                FontSize = _reportFormat.FontSizes[0],
                FontBrush = Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false
            };
            // Slot 1 is the top-left header font and slot 2 is the bottom-left, following the
            // column order noted on the properties. ApplySettings uses the same slots, so a read
            // then an apply leaves each slot in place.
            HeaderTopLeftFont = new FontInfo
            {
                Font = new Typeface(new FontFamily(_reportFormat.FontNames[1]), _reportFormat.FontStyles[1], _reportFormat.FontWeights[1], _reportFormat.FontStretches[1]),
                FontSize = _reportFormat.FontSizes[1],
                FontBrush = Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false
            };
            HeaderBottomLeftFont = new FontInfo
            {
                Font = new Typeface(new FontFamily(_reportFormat.FontNames[2]), _reportFormat.FontStyles[2], _reportFormat.FontWeights[2], _reportFormat.FontStretches[2]),
                FontSize = _reportFormat.FontSizes[2],
                FontBrush = Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false
            };
            HeaderTopRightFont = new FontInfo
            {
                Font = new Typeface(new FontFamily(_reportFormat.FontNames[3]), _reportFormat.FontStyles[3], _reportFormat.FontWeights[3], _reportFormat.FontStretches[3]),
                FontSize = _reportFormat.FontSizes[3],
                FontBrush = Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false
            };
            HeaderBottomRightFont = new FontInfo
            {
                Font = new Typeface(new FontFamily(_reportFormat.FontNames[4]), _reportFormat.FontStyles[4], _reportFormat.FontWeights[4], _reportFormat.FontStretches[4]),
                FontSize = _reportFormat.FontSizes[4],
                FontBrush = Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false
            };
            // Footer fonts follow the same column order: top-left 5, bottom-left 6, top-right 7,
            // bottom-right 8.
            FooterTopLeftFont = new FontInfo
            {
                Font = new Typeface(new FontFamily(_reportFormat.FontNames[5]), _reportFormat.FontStyles[5], _reportFormat.FontWeights[5], _reportFormat.FontStretches[5]),
                FontSize = _reportFormat.FontSizes[5],
                FontBrush = Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false
            };
            FooterBottomLeftFont = new FontInfo
            {
                Font = new Typeface(new FontFamily(_reportFormat.FontNames[6]), _reportFormat.FontStyles[6], _reportFormat.FontWeights[6], _reportFormat.FontStretches[6]),
                FontSize = _reportFormat.FontSizes[6],
                FontBrush = Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false
            };
            FooterTopRightFont = new FontInfo
            {
                Font = new Typeface(new FontFamily(_reportFormat.FontNames[7]), _reportFormat.FontStyles[7], _reportFormat.FontWeights[7], _reportFormat.FontStretches[7]),
                FontSize = _reportFormat.FontSizes[7],
                FontBrush = Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false
            };
            FooterBottomRightFont = new FontInfo
            {
                Font = new Typeface(new FontFamily(_reportFormat.FontNames[8]), _reportFormat.FontStyles[8], _reportFormat.FontWeights[8], _reportFormat.FontStretches[8]),
                FontSize = _reportFormat.FontSizes[8],
                FontBrush = Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false
            };
        }

        /// <summary>
        /// Writes every property back into the format in place, the reverse of
        /// ReadSettingsFromFormat with the same slot mapping. Each font property and its Font must
        /// be non-null here, or the member access throws partway through and leaves the format
        /// partly updated.
        /// </summary>
        public void ApplySettings()
        {
            _reportFormat.page1 = FirstPageNumber;
            _reportFormat.header[0] = HeaderTopLeftString; 
            _reportFormat.header[1] = HeaderTopRightString;
            _reportFormat.header[2] = HeaderBottomLeftString; 
            _reportFormat.header[3] = HeaderBottomRightString;
            _reportFormat.header[4] = FooterTopLeftString;
            _reportFormat.header[5] = FooterTopRightString;
            _reportFormat.header[6] = FooterBottomLeftString; 
            _reportFormat.header[7] = FooterBottomRightString;
            _reportFormat.Display = PictureDisplayOption;
            // Include or Exclude changes only this one flag, so any other flags already in
            // graphOptions stay as they were.
            if (ShadeRows)
            {
                _reportFormat.graphOptions.Include(TGraphOptionsEnum.toAlternateRows);
            }
            else 
            {
                _reportFormat.graphOptions.Exclude(TGraphOptionsEnum.toAlternateRows);
            }
            if (IncludeHorizontalLines)
            {
                _reportFormat.graphOptions.Include(TGraphOptionsEnum.toInternalHorizontalEdges);
            }
            else
            {
                _reportFormat.graphOptions.Exclude(TGraphOptionsEnum.toInternalHorizontalEdges);
            }
            // The colours go back to the same two slots they were read from, 0 for the header row
            // and 1 for shading.
            _reportFormat.shadeColors[0] = HeaderRowColor;
            _reportFormat.shadeColors[1] = ShadeColor;
            _reportFormat.SkipUnrelatedRows = SkipUnrelatedRows;
            // The cast truncates: if FontSize is fractional, 10.5 is stored as 10, so after a
            // re-read the font shows the lower whole size.
            _reportFormat.FontSizes[0] = (int)BodyFont.FontSize;
            _reportFormat.FontStyles[0] = BodyFont.Font.Style;
            // The family's string form is stored as the name, and ReadSettingsFromFormat later
            // passes that string back to new FontFamily.
            _reportFormat.FontNames[0] = BodyFont.Font.FontFamily.ToString();
            _reportFormat.FontWeights[0] = BodyFont.Font.Weight;
            _reportFormat.FontStretches[0] = BodyFont.Font.Stretch;

            _reportFormat.FontSizes[1] = (int)HeaderTopLeftFont.FontSize;
            _reportFormat.FontStyles[1] = HeaderTopLeftFont.Font.Style;
            _reportFormat.FontNames[1] = HeaderTopLeftFont.Font.FontFamily.ToString();
            _reportFormat.FontWeights[1] = HeaderTopLeftFont.Font.Weight;
            _reportFormat.FontStretches[1] = HeaderTopLeftFont.Font.Stretch;

            _reportFormat.FontSizes[2] = (int)HeaderBottomLeftFont.FontSize;
            _reportFormat.FontStyles[2] = HeaderBottomLeftFont.Font.Style;
            _reportFormat.FontNames[2] = HeaderBottomLeftFont.Font.FontFamily.ToString();
            _reportFormat.FontWeights[2] = HeaderBottomLeftFont.Font.Weight;
            _reportFormat.FontStretches[2] = HeaderBottomLeftFont.Font.Stretch;

            // Slot 3 is the top-right header font, matching the slot it was read from.
            _reportFormat.FontSizes[3] = (int)HeaderTopRightFont.FontSize;
            _reportFormat.FontStyles[3] = HeaderTopRightFont.Font.Style;
            _reportFormat.FontNames[3] = HeaderTopRightFont.Font.FontFamily.ToString();
            _reportFormat.FontWeights[3] = HeaderTopRightFont.Font.Weight;
            _reportFormat.FontStretches[3] = HeaderTopRightFont.Font.Stretch;

            _reportFormat.FontSizes[4] = (int)HeaderBottomRightFont.FontSize;
            _reportFormat.FontStyles[4] = HeaderBottomRightFont.Font.Style;
            _reportFormat.FontNames[4] = HeaderBottomRightFont.Font.FontFamily.ToString();
            _reportFormat.FontWeights[4] = HeaderBottomRightFont.Font.Weight;
            _reportFormat.FontStretches[4] = HeaderBottomRightFont.Font.Stretch;

            _reportFormat.FontSizes[5] = (int)FooterTopLeftFont.FontSize;
            _reportFormat.FontStyles[5] = FooterTopLeftFont.Font.Style;
            _reportFormat.FontNames[5] = FooterTopLeftFont.Font.FontFamily.ToString();
            _reportFormat.FontWeights[5] = FooterTopLeftFont.Font.Weight;
            _reportFormat.FontStretches[5] = FooterTopLeftFont.Font.Stretch;
            
            // Slot 6 is the bottom-left footer font, matching the column order used when reading.
            _reportFormat.FontSizes[6] = (int)FooterBottomLeftFont.FontSize;
            _reportFormat.FontStyles[6] = FooterBottomLeftFont.Font.Style;
            _reportFormat.FontNames[6] = FooterBottomLeftFont.Font.FontFamily.ToString();
            _reportFormat.FontWeights[6] = FooterBottomLeftFont.Font.Weight;
            _reportFormat.FontStretches[6] = FooterBottomLeftFont.Font.Stretch;

            _reportFormat.FontSizes[7] = (int)FooterTopRightFont.FontSize;
            _reportFormat.FontStyles[7] = FooterTopRightFont.Font.Style;
            _reportFormat.FontNames[7] = FooterTopRightFont.Font.FontFamily.ToString();
            _reportFormat.FontWeights[7] = FooterTopRightFont.Font.Weight;
            _reportFormat.FontStretches[7] = FooterTopRightFont.Font.Stretch;

            _reportFormat.FontSizes[8] = (int)FooterBottomRightFont.FontSize;
            _reportFormat.FontStyles[8] = FooterBottomRightFont.Font.Style;
            _reportFormat.FontNames[8] = FooterBottomRightFont.Font.FontFamily.ToString();
            _reportFormat.FontWeights[8] = FooterBottomRightFont.Font.Weight;
            _reportFormat.FontStretches[8] = FooterBottomRightFont.Font.Stretch;
        }

        /// <summary>
        /// Lets the user pick a font for the property named by the parameter and stores the choice
        /// only if the dialog is confirmed. The format is left alone until ApplySettings runs.
        /// </summary>
        public void SetFont(object parameter)
        {
            // The parameter must be non-null, because ToString is called on it directly. An
            // unknown name returns below without showing any dialog.
            var fontName = parameter.ToString();
            if(!FontProperties.ContainsKey(fontName))
            {
                return;
            }
            // A fresh dialog is built on every call, so the list trimming below never builds up
            // across calls.
            var fontDialog = new FontDialog();
            fontDialog.ShowEffects = false;
            fontDialog.FontSizesList.Clear();
            // Replaces the dialog's size choices with the report's own list of sizes.
            fontDialog.FontSizesList.AddRange(ReportConstants.ReportFontSizes);
            // ToList runs the filter before FontsList is cleared. The Where query is lazy over
            // that same list, so clearing first would leave it with nothing to return. A font is
            // kept if any of its family names is in ReportConstants.ReportFontNames.
            var reportFonts = fontDialog.FontsList.Where(x => x.FamilyNames.Values.Any(y => ReportConstants.ReportFontNames.Contains(y))).ToList();
            fontDialog.FontsList.Clear();
            fontDialog.FontsList.AddRange(reportFonts);
            // Preselects the property's current font, so the dialog opens on what the report
            // already uses.
            fontDialog.FontInfo = FontProperties[fontName].Get();
            // ShowDialog returns a nullable bool, and only true applies the choice; false or null
            // leaves the property unchanged.
            if (fontDialog.ShowDialog() == true)
            {
                // Goes through the table's setter, so the property raises PropertyChanged and the
                // view updates at once.
                FontProperties[fontName].Set(fontDialog.FontInfo);
            }
        }

    }
}
