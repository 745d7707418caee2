// Stand-in (stubs/) for the trip-generation web service: reads the small table of rates (rates.csv, embedded) and
// works out a land use's trips from it: average rate x size, or the fitted curve at the size, split into
// entering and exiting trips by the entry share.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TripGenerationServer
{
    public sealed class RateRow
    {
        public string EditionId, EditionName, GroupId, GroupName, LandUseId, LandUseName, SubcategoryId, SubcategoryName,
            SettingId, SettingName, PeriodId, PeriodName, TypeId, TypeName, IvId, IvName, FittedType;
        public double AverageRate, RateLow, RateHigh, StdDeviation, FittedA, FittedB, R2, EntryPercent;
        public int Studies, RangeLow, RangeHigh;

        public bool HasEquation
        {
            get { return FittedType == "Linear" || FittedType == "Log"; }
        }

        /// <summary>The fitted curve as the service writes it, e.g. "T = 1.20 X + 30.00" or "Ln(T) = 0.95 Ln(X) + 0.25".</summary>
        public string Equation
        {
            get
            {
                string a = Format(FittedA);
                string b = (FittedB < 0 ? "- " : "+ ") + Format(Math.Abs(FittedB));
                return FittedType == "Log" ? $"Ln(T) = {a} Ln(X) {b}" : $"T = {a} X {b}";
            }
        }

        /// <summary>The trips of the fitted curve at size x, or null when there is no equation or it has no value there.</summary>
        public double? FittedTrips(double x)
        {
            if (FittedType == "Linear")
            {
                return FittedA * x + FittedB;
            }
            if (FittedType == "Log" && x > 0)
            {
                return Math.Exp(FittedA * Math.Log(x) + FittedB);
            }
            return null;
        }

        public static string Format(double value) => value.ToString("0.00", CultureInfo.InvariantCulture);
    }

    public sealed class RateTable
    {
        public RateTable(IEnumerable<RateRow> rows)
        {
            Rows = rows.ToList();
        }

        public IReadOnlyList<RateRow> Rows { get; }

        /// <summary>The table embedded in this program (rates.csv).</summary>
        public static RateTable Load()
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TripGenerationServer.rates.csv"))
            using (var reader = new StreamReader(stream))
            {
                return Parse(reader.ReadToEnd());
            }
        }

        public static RateTable Parse(string text)
        {
            var rows = new List<RateRow>();
            string[] header = null;
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] cells = line.Split(';');
                if (header == null)
                {
                    header = cells;
                    continue;
                }
                var cell = new Dictionary<string, string>();
                for (int i = 0; i < header.Length; i++)
                {
                    cell[header[i]] = i < cells.Length ? cells[i] : string.Empty;
                }
                rows.Add(new RateRow
                {
                    EditionId = cell["edition_id"], EditionName = cell["edition_name"],
                    GroupId = cell["group_id"], GroupName = cell["group_name"],
                    LandUseId = cell["landuse_id"], LandUseName = cell["landuse_name"],
                    SubcategoryId = cell["subcategory_id"], SubcategoryName = cell["subcategory_name"],
                    SettingId = cell["setting_id"], SettingName = cell["setting_name"],
                    PeriodId = cell["period_id"], PeriodName = cell["period_name"],
                    TypeId = cell["type_id"], TypeName = cell["type_name"],
                    IvId = cell["iv_id"], IvName = cell["iv_name"],
                    AverageRate = Number(cell["avg_rate"]), RateLow = Number(cell["rate_low"]),
                    RateHigh = Number(cell["rate_high"]), StdDeviation = Number(cell["std_dev"]),
                    Studies = (int)Number(cell["studies"]),
                    RangeLow = (int)Number(cell["range_low"]), RangeHigh = (int)Number(cell["range_high"]),
                    FittedType = cell["fitted_type"], FittedA = Number(cell["fitted_a"]), FittedB = Number(cell["fitted_b"]),
                    R2 = Number(cell["r2"]), EntryPercent = Number(cell["entry_pct"])
                });
            }
            return new RateTable(rows);
        }

        public RateRow Find(string editionId, string landUseId, string subcategoryId, string settingId, string periodId,
            string typeId, string ivId)
        {
            return Rows.FirstOrDefault(r => r.EditionId == editionId && r.LandUseId == landUseId
                && r.SubcategoryId == subcategoryId && r.SettingId == settingId && r.PeriodId == periodId
                && r.TypeId == typeId && r.IvId == ivId);
        }

        private static double Number(string text)
        {
            return string.IsNullOrWhiteSpace(text) ? 0 : double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
