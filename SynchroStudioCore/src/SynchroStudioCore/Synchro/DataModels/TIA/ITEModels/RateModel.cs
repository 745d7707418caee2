/*
 * Holds a set of rate statistics and equation figures as text, such as average, minimum and
 * maximum rates, study count, standard deviation, coefficient, intercept, R2, range and an average
 * number with its label. Every property follows one pattern: the setter stores the string and
 * calls OnPropertyChanged with that property's own name, with no parsing or validation, and it
 * notifies even when the value is unchanged. All properties are data members, so the whole set is
 * serialized as text.
 */
using System.Runtime.Serialization;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.DataModels.TIA.ITEModels
{
    [DataContract(Namespace = "")]
    public class RateModel : ObservableModel
    {
        /// <summary>
        /// Values are kept as strings, so numbers, blanks or other text all pass through unchanged;
        /// callers must parse them before doing arithmetic.
        /// </summary>
        private string _averageRate;

        private string _minimumRate;

        private string _maximumRate;

        private string _numberOfStudies;

        private string _stdDeviation;

        private string _coefficient;

        private string _yIntercept;

        private string _r2;

        private string _rangeOfRates;

        [DataMember]
        public string RangeOfRates
        {
            get { return _rangeOfRates; }
            set
            {
                _rangeOfRates = value;
                OnPropertyChanged(nameof(RangeOfRates));
            }
        }

        /// <summary>
        /// AverageNumber and AverageNumberLabel are independent; setting one neither updates nor
        /// notifies the other.
        /// </summary>
        private string _averageNumber;

        private string _averageNumberLabel;

        [DataMember]
        public string AverageNumberLabel
        {
            get { return _averageNumberLabel; }
            set
            {
                _averageNumberLabel = value;
                OnPropertyChanged(nameof(AverageNumberLabel));
            }
        }
        
        [DataMember]
        public string AverageNumber
        {
            get { return _averageNumber; }
            set
            {
                _averageNumber = value;
                OnPropertyChanged(nameof(AverageNumber));
            }
        }
        /// <summary>
        /// Equation is stored as given; nothing here relates it to Coefficient, YIntercept or R2.
        /// </summary>
        private string _equation;
        
        [DataMember]
        public string Equation
        {
            get { return _equation; }
            set
            {
                _equation = value;
                OnPropertyChanged(nameof(Equation));
            }
        }

        [DataMember]
        public string AverageRate
        {
            get { return _averageRate; }
            set
            {
                _averageRate = value;
                OnPropertyChanged(nameof(AverageRate));
            }
        }

        [DataMember]
        public string MinimumRate
        {
            get { return _minimumRate; }
            set
            {
                _minimumRate = value;
                OnPropertyChanged(nameof(MinimumRate));
            }
        }

        [DataMember]
        public string MaximumRate
        {
            get { return _maximumRate; }
            set
            {
                _maximumRate = value;
                OnPropertyChanged(nameof(MaximumRate));
            }
        }

        /// <summary>
        /// A string, unlike LandUsePassBy.Studies and DevelopmentModel.StudiesCount, which are
        /// integers.
        /// </summary>
        [DataMember]
        public string NumberOfStudies
        {
            get { return _numberOfStudies; }
            set
            {
                _numberOfStudies = value;
                OnPropertyChanged(nameof(NumberOfStudies));
            }
        }

        /// <summary>
        /// Serialized under the property name StandardDeviation; the field name _stdDeviation plays
        /// no part in the data.
        /// </summary>
        [DataMember]
        public string StandardDeviation
        {
            get { return _stdDeviation; }
            set
            {
                _stdDeviation = value;
                OnPropertyChanged(nameof(StandardDeviation));
            }
        }

        [DataMember]
        public string Coefficient
        {
            get { return _coefficient; }
            set
            {
                _coefficient = value;
                OnPropertyChanged(nameof(Coefficient));
            }
        }

        [DataMember]
        public string YIntercept
        {
            get { return _yIntercept; }
            set
            {
                _yIntercept = value;
                OnPropertyChanged(nameof(YIntercept));
            }
        }

        [DataMember]
        public string R2
        {
            get { return _r2; }
            set
            {
                _r2 = value;
                OnPropertyChanged(nameof(R2));
            }
        }
    }
}
