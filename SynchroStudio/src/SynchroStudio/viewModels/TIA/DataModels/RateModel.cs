using System.Runtime.Serialization;

namespace SynchroStudio.viewModels.TIA.DataModels
{
    /// <summary>
    /// Rate model is another main model of the applicaton which indicates the trip generation rates,
    /// This finall object will keep track of again two more objects UI_Model, and CUSTOM_Model, and its Value are given from Passby gui
    /// </summary>
    [DataContract(Namespace = "")]
    public class RateModel : ViewModelBase
    {
        /// <summary>
        /// Every value is kept as a string, so nothing here parses or range-checks numbers;
        /// whatever text is assigned is stored and shown unchanged. Each setter notifies on every
        /// assignment, even when the value is the same.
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
        private string _averageNumber;
        private string _averageNumberLabel;
        private string _equation;

        /// <summary>
        /// Indicates actual Average , Eq_Calc and StandardDeviation form dataset for min, mode rates
        /// </summary>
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
        /// Display the label for average number (for eg: Avg.Size) different labels for various rate modes
        /// </summary>
        [DataMember]
        public string AverageNumberLabel
        {
            get { return _averageNumberLabel; }
            // AverageNumberLabel and AverageNumber are independent, so changing the label does not
            // update the value it describes.
            set
            {
                _averageNumberLabel = value;
                OnPropertyChanged(nameof(AverageNumberLabel));
            }
        }

        /// <summary>
        /// Display the avg value for Floor Area/employees ...
        /// </summary>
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
        /// integer equation representing in displayin oricinal calculations in tripgui or passbygui equation textbox
        /// </summary>
        [DataMember]
        public string Equation
        {
            get { return _equation; }
            set { _equation = value; OnPropertyChanged(nameof(Equation)); }
        }

        /// <summary>
        /// rate calculated based on  user entered  independen variable (countable or real)
        /// </summary>
        [DataMember]
        public string AverageRate
        {
            get
            {
                return _averageRate;
            }
            set
            {
                _averageRate = value;
                OnPropertyChanged(nameof(AverageRate));
            }
        }

        /// <summary>
        /// Minimum rate calculated based on  user entered  independent variable (countable or real)
        /// </summary>
        [DataMember]
        public string MinimumRate
        {
            get
            {
                return _minimumRate;
            }
            // Minimum and maximum are set independently. Nothing keeps MinimumRate at or below
            // MaximumRate, or AverageRate between them.
            set
            {
                _minimumRate = value;
                OnPropertyChanged(nameof(MinimumRate));
            }
        }

        /// <summary>
        /// Maxmimum rate calculated based on  user entered  independent variable (countable or real)
        /// </summary>
        [DataMember]
        public string MaximumRate
        {
            get
            {
                return _maximumRate;
            }
            set
            {
                _maximumRate = value;
                OnPropertyChanged(nameof(MaximumRate));
            }
        }

        /// <summary>
        /// integer representing number of studies calculated based on subcategories and locations
        /// </summary>
        [DataMember]
        public string NumberOfStudies
        {
            get
            {
                return _numberOfStudies;
            }
            // Held as a string, so a non-numeric count is accepted.
            set
            {
                _numberOfStudies = value;
                OnPropertyChanged(nameof(NumberOfStudies));
            }
        }

        /// <summary>
        /// Standard deviation of database 
        /// </summary>
        [DataMember]
        public string StandardDeviation
        {
            get
            {
                return _stdDeviation;
            }
            set
            {
                _stdDeviation = value;
                OnPropertyChanged(nameof(StandardDeviation));
            }
        }

        /// <summary>
        /// coefficient value of the independent variable (countable independent variable)
        /// </summary>
        [DataMember]
        public string Coefficient
        {
            get
            {
                return _coefficient;
            }
            // Coefficient and YIntercept are separate strings. Equation is not rebuilt when they
            // change, so callers must keep the three consistent.
            set
            {
                _coefficient = value;
                OnPropertyChanged(nameof(Coefficient));
            }
        }

        /// <summary>
        /// y intercept of countable independent variable
        /// </summary>
        [DataMember]
        public string YIntercept
        {
            get
            {
                return _yIntercept;
            }
            set
            {
                _yIntercept = value;
                OnPropertyChanged(nameof(YIntercept));
            }
        }

        /// <summary>
        /// R2 of countable independent variable (number between 0 to 1 indicates strength)
        /// </summary>
        [DataMember]
        public string R2
        {
            get
            {
                return _r2;
            }
            // Any string is accepted; the 0 to 1 range in the summary is not checked here.
            set
            {
                _r2 = value;
                OnPropertyChanged(nameof(R2));
            }
        }

    }
}
