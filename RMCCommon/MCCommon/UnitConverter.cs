/*
 * Converts between feet-based database values and user units, and parses and formats length text.
 * getDecimalFeetFromImperial and getDecimalFeetFromMetric turn typed text into decimal feet;
 * ValidateDim calls them only to learn whether parsing succeeds. GetFormattedValue goes the other
 * way, to a feet-and-inches string rounded to sixteenths or to whole millimetres. Numeric
 * conversions use one factor per unit from GetConversionFactor, expressed as that unit per foot,
 * square foot, cubic foot or degree, with Units.Default resolved through a unit class to that
 * class's default unit. The Units values are grouped in hundreds, and GetUnitClass relies on those
 * ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    public static class UnitConverter
    {
        /// <summary>
        /// Matches two runs of digits separated by exactly one space, such as "5 6", which
        /// getDecimalFeetFromImperial reads as 5 feet 6 inches.
        /// </summary>
        static Regex impBaseRegex = new Regex(@"^[0-9]+ [0-9]+$");
        static Regex impFeetInchesRegex = new Regex(@"[0-9]+'-[0-9]{1,2} *([0-9]+/[0-9]+)*" + "\"");
        static Regex impFeetRegex = new Regex(@"[0-9]+'");
        static Regex impInchesRegex = new Regex(@"[0-9]{1,2} *([0-9]+/[0-9]+)*" + "\"");
        static Regex metMillimeterRegex = new Regex(@"[0-9]+.*[0-9]*mm");
        static Regex metDecimeterRegex = new Regex(@"[0-9]+.*[0-9]*dm");
        static Regex metCentimeterRegex = new Regex(@"[0-9]+.*[0-9]*cm");
        static Regex metMeterRegex = new Regex(@"[0-9]+.*[0-9]*m");

        /// <summary>
        /// Each class of unit occupies its own hundred (1xx length, 2xx area, 3xx volume, 4xx
        /// angle), and GetUnitClass reads the class from these ranges, so a new member must stay
        /// inside its block. None and Default sit below 100, and GetUnitClass reports Default (10)
        /// as Length.
        /// </summary>
        public enum Units
        {
            None = 0, //default (when we don't know which group we're in).
            Default = 10, //if we know the group, but want it to use the default units for that group.
            //length
            Feet = 100,
            Inches = 101,
            Meters = 102,
            Decimenters = 103,
            Centimeters = 104,
            Millimeters = 105,

            //area
            SquareFeet = 200,
            SquareInches = 201,
            SquareMeters = 202,
            SquareCentimeters = 203,
            SquareMillimeters = 204,
            Acres = 205,
            Hectacres = 206,

            //volume
            CubicFeet = 300,
            CubicYards = 301,
            CubicInches = 302,
            CubicMeters = 303,
            CubicCentimeters = 304,
            CubicMillimeters = 305,
            Liters = 306,
            USGallons = 307,

            //angle
            Degrees = 400,
            Radians = 401,
            Grads = 402
        }

        /// <summary>
        /// Every list other than the None one starts with Default, so a picker can offer the
        /// class's default unit. None or an unrecognised class yields a list holding only None.
        /// </summary>
        public static List<Units> GetValidUnits(UnitClasses group)
        {
            switch (group)
            {
                case UnitClasses.Angle:
                    return new List<Units> { Units.Default, Units.Degrees, Units.Radians, Units.Grads };
                case UnitClasses.Area:
                    return new List<Units> { Units.Default, Units.SquareFeet, Units.SquareInches, Units.SquareMeters, Units.SquareCentimeters, Units.SquareMillimeters, Units.Acres, Units.Hectacres };
                case UnitClasses.Length:
                    return new List<Units> { Units.Default, Units.Inches, Units.Feet, Units.Millimeters, Units.Centimeters, Units.Meters };
                case UnitClasses.Volume:
                    return new List<Units> { Units.Default, Units.CubicYards, Units.CubicFeet, Units.CubicInches, Units.CubicMeters, Units.CubicCentimeters, Units.CubicMillimeters, Units.Liters, Units.USGallons };
                case UnitClasses.None:
                default:
                    return new List<Units> { Units.None };
            }
        }

        /// <summary>
        /// Classification is by numeric range only. 0 gives None, anything else below 200 gives
        /// Length (Default included), and every value of 400 or more gives Angle, so a cast integer
        /// outside the enum, such as 999, is reported as Angle.
        /// </summary>
        public static UnitClasses GetUnitClass(Units unit)
        {
            int unitID = (int)unit;
            if (unitID == 0)
            {
                return UnitClasses.None;
            }
            else if (unitID < 200)
            {
                return UnitClasses.Length;
            }
            else if (unitID < 300)
            {
                return UnitClasses.Area;
            }
            else if (unitID < 400)
            {
                return UnitClasses.Volume;
            }
            else
            {
                return UnitClasses.Angle;
            }
        }

        /// <summary>
        /// Each default unit has a factor of 1 in GetConversionFactor, so converting a database
        /// value to Default with a known class leaves it unchanged.
        /// </summary>
        public static Units GetDefaultUnit(UnitClasses group)
        {
            switch (group)
            {
                case UnitClasses.Angle:
                    return Units.Degrees;
                case UnitClasses.Area:
                    return Units.SquareFeet;
                case UnitClasses.Length:
                    return Units.Feet;
                case UnitClasses.None:
                    return Units.None;
                case UnitClasses.Volume:
                    return Units.CubicFeet;
                default:
                    return Units.None;
            }
        }

        public enum UnitTypes
        {
            Imperial, Metric
        }

        public enum UnitClasses
        {
            None = 0,
            Length = 1,
            Area = 2,
            Volume = 3,
            Angle = 4
        }

        /// <summary>
        /// The parsed value is discarded and only success is returned, so this accepts exactly the
        /// strings the chosen parser accepts. A UnitTypes value outside the two gives false.
        /// </summary>
        public static bool ValidateDim(string dimString, UnitTypes units)
        {
            double decimalFeet = 0;
            switch (units)
            {
                case UnitTypes.Imperial:
                    return getDecimalFeetFromImperial(dimString, out decimalFeet);
                case UnitTypes.Metric:
                    return getDecimalFeetFromMetric(dimString, out decimalFeet);
                default:
                    return false;
            }
        }

        /// <summary>
        /// inputValue is decimal feet in both branches. Any value other than Metric, including an
        /// out-of-range cast, is formatted as feet and inches.
        /// </summary>
        public static string GetFormattedValue(double inputValue, UnitTypes units)
        {
            if (units == UnitTypes.Metric)
            {
                return millimeters(inputValue);
            }
            else
            {
                return feetAndInches(inputValue);
            }
        }

        /// <summary>
        /// A bare number is taken as millimetres: "1524" gives 1524 / 304.8 = 5 feet. Every failing
        /// path ends with decimalFeet set to -1 and a false result.
        /// </summary>
        public static bool getDecimalFeetFromMetric(string dimString, out double decimalFeet)
        {
            //Is it just a number? Assume mm.
            double outDub = 0;
            bool armed = double.TryParse(dimString, out outDub);
            if (armed)
            {
                decimalFeet = outDub / 304.8;
                return true;
            }

            //If a number exists, does it have mm, cm, or m after it?
            string unit = dimString.Length >= 2 ? dimString.Substring(dimString.Length - 2, 2) : dimString;
            // The two-letter suffixes are tested before the single "m", since "mm" and "cm" also
            // end in m. "10dm" falls past both, leaves "10d" for the trailing-m parse and fails.
            // double.TryParse allows trailing whitespace, so "300 mm" parses. A matched suffix
            // with an unparsable number goes straight to the failure path.
            if (unit.ToLower() == "mm")
            {
                string strLength = dimString.Substring(0, dimString.Length - 2);
                double dubLength = 0;
                bool test = double.TryParse(strLength, out dubLength);
                if (test)
                {
                    decimalFeet = dubLength / 304.8;
                    return true;
                }
            }
            else if (unit.ToLower() == "cm")
            {
                string strLength = dimString.Substring(0, dimString.Length - 2);
                double dubLength = 0;
                bool test = double.TryParse(strLength, out dubLength);
                if (test)
                {
                    // There are 30.48 cm per foot, so "45.72cm" gives 1.5 feet.
                    decimalFeet = dubLength / 30.48;
                    return true;
                }
            }
            else
            {
                // The length check keeps Substring from failing on an empty string, which has
                // already failed the bare-number parse and so returns false.
                if (dimString.Length > 0 && dimString.Substring(dimString.Length - 1, 1).ToLower() == "m")
                {
                    string strLength = dimString.Substring(0, dimString.Length - 1);
                    double dubLength = 0;
                    bool test = double.TryParse(strLength, out dubLength);
                    if (test)
                    {
                        // 12 * 2.54 / 100 = 0.3048 metres per foot, so "2.5m" gives about 8.2021
                        // feet.
                        decimalFeet = dubLength / (12 * 2.54 / 100);
                        return true;
                    }
                }
            }

            //been sufficiently confused, nothing else works.
            decimalFeet = -1;
            return false;
        }

        /// <summary>
        /// A bare number is read as decimal feet ("7.5" gives 7.5). Otherwise the
        /// digits-space-digits form is feet plus whole inches ("5 6" gives 5.5). Text with an
        /// apostrophe is feet before it and inches after it. Anything else is all inches ("18\""
        /// gives 1.5).
        /// </summary>
        public static bool getDecimalFeetFromImperial(string dimString, out double decimalFeet)
        {
            bool armed = double.TryParse(dimString, out decimalFeet);
            if (armed) //Is just number - assume feet
            {
                return true;
            }
            else
            {
                //check if a Base : Snap regex.
                if (impBaseRegex.IsMatch(dimString))
                {
                    // The regex guarantees one space with digits on both sides, so these
                    // substrings are the two numbers. If either fails to parse, the method returns
                    // false without trying the other formats.
                    string intPart = dimString.Substring(0, dimString.IndexOf(" "));

                    double intValue = 0;
                    bool armIntValue = double.TryParse(intPart, out intValue);
                    if (armIntValue)
                    {
                        string fracInch = dimString.Substring(dimString.IndexOf(" ") + 1, dimString.Length - dimString.IndexOf(" ") - 1);
                        double fracValInch = 0;
                        bool armFrac = double.TryParse(fracInch, out fracValInch);
                        if (armFrac)
                        {
                            decimalFeet = intValue + fracValInch / 12.0;
                            return true;
                        }
                    }

                    return false; //no parse success!
                }

                //not a number without a ' after, lets remove the spaces the dudes put after it.
                dimString = dimString.Replace("' -", "'");
                dimString = dimString.Replace("'-", "'");

                if (dimString.Contains("'"))
                {
                    string wholeFeet = dimString.Substring(0, dimString.IndexOf("'"));
                    armed = double.TryParse(wholeFeet, out decimalFeet);
                    if (armed)
                    {
                        string wholeInches = dimString.Substring(dimString.IndexOf("'") + 1, dimString.Length - dimString.IndexOf("'") - 1);
                        if (wholeInches != "")
                        {
                            double wholeInchValue = 0;
                            bool armInches = getDecimalInches(wholeInches, out wholeInchValue);
                            if (armInches)
                            {
                                // The sign comes from the feet text, not the parsed value, so
                                // "-0'6\"" gives -0.5 even though -0 parses as zero. "-2'6\""
                                // gives -2 - 6/12 = -2.5.
                                decimalFeet = wholeFeet.Trim().StartsWith("-") ? decimalFeet - (wholeInchValue / 12) : decimalFeet + (wholeInchValue / 12);
                                return true;
                            }
                        }
                        else //no inches, return with just feet. (no inches was included).
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    decimalFeet = 0;
                    double wholeInchValue = 0;
                    bool armInches = getDecimalInches(dimString, out wholeInchValue);
                    if (armInches)
                    {
                        decimalFeet = decimalFeet + (wholeInchValue / 12);
                        return true;
                    }
                }
            }
            // Reached when feet or inch text fails to parse. decimalFeet is not reset here and may
            // still hold the parsed feet alone.
            return false;
        }

        /// <summary>
        /// The factor counts units per foot, so dividing returns feet: 600 millimetres gives 600 /
        /// 304.8 ≈ 1.9685. UnitClasses.None is passed in place of unitClass, so Units.Default
        /// resolves to None and a factor of 1.
        /// </summary>
        public static double ConvertToDbUnits(double OriginalValue, Units OriginalUnits, UnitClasses unitClass = UnitClasses.None)
        {
            return OriginalValue / GetConversionFactor(OriginalUnits, UnitClasses.None);
        }

        /// <summary>
        /// Multiplies by the same factor: 2 feet in Inches gives 24. Here unitClass is passed on,
        /// so Default with Length resolves to Feet and a factor of 1.
        /// </summary>
        public static double ConvertFromDbUnits(double dbValue, Units DesiredUnits, UnitClasses unitClass = UnitClasses.None)
        {
            return dbValue * GetConversionFactor(DesiredUnits, unitClass);
        }

        /// <summary>
        /// The parameter type name must match exactly, case included. Area and Volume test the enum
        /// name for "Square" or "Cubic", so any new member named that way is accepted
        /// automatically. Default is accepted for no type, and an unknown type name accepts only
        /// None.
        /// </summary>
        public static bool AreUnitsValid(string ParameterType, Units unit)
        {
            switch (ParameterType)
            {
                case "Length":
                    return unit == Units.Inches ||
                        unit == Units.Feet ||
                        unit == Units.Millimeters ||
                        unit == Units.Centimeters ||
                        unit == Units.Meters ||
                        unit == Units.Decimenters;
                case "Area":
                    return unit.ToString().Contains("Square") ||
                        unit == Units.Acres ||
                        unit == Units.Hectacres;
                case "Volume":
                    return unit.ToString().Contains("Cubic") ||
                        unit == Units.Liters ||
                        unit == Units.USGallons;
                case "Angle":
                    return unit == Units.Degrees ||
                        unit == Units.Radians ||
                        unit == Units.Grads;
                default:
                    return unit == Units.None;
            }
        }

        /// <summary>
        /// Each factor is how many of that unit make one foot, square foot, cubic foot or degree;
        /// for example, 144 square inches make a square foot. Default is looked up once more
        /// through the class's default unit, which is never Default itself, so the recursion stops.
        /// None and unlisted values give 1.
        /// </summary>
        private static double GetConversionFactor(Units unit, UnitClasses unitClass = UnitClasses.None)
        {
            switch (unit)
            {
                case Units.Default:
                    return GetConversionFactor(GetDefaultUnit(unitClass));
                //length
                case Units.Inches:
                    return 12;
                case Units.Feet:
                    return 1;
                case Units.Millimeters:
                    return 304.8;
                case Units.Centimeters:
                    return 30.48;
                case Units.Meters:
                    return .3048;
                case Units.Decimenters:
                    return 3.048;

                //area
                case Units.SquareFeet:
                    return 1;
                case Units.SquareInches:
                    return 144;
                case Units.SquareMeters:
                    return 9.2903E-02;
                case Units.SquareCentimeters:
                    return 929.0304;
                case Units.SquareMillimeters:
                    return 92903.04;
                case Units.Acres:
                    return 2.29568E-05;
                case Units.Hectacres:
                    return 9.2903E-06;

                //volume
                case Units.CubicYards:
                    return 3.70370370E-02;
                case Units.CubicFeet:
                    return 1;
                case Units.CubicInches:
                    return 1728;
                case Units.CubicCentimeters:
                    return 28316.8466;
                case Units.CubicMillimeters:
                    return 28316846.6;
                case Units.CubicMeters:
                    return 2.83168E-02;
                case Units.Liters:
                    return 28.3168;
                case Units.USGallons:
                    return 7.48052;

                //angle
                case Units.Degrees:
                    return 1;
                case Units.Radians:
                    // There are 57.2958 degrees per radian, so one degree is about 0.017453
                    // radians.
                    return 1 / 57.2958;
                case Units.Grads:
                    // There are 0.9 degrees per grad, so one degree is about 1.111 grads.
                    return 1 / .9;

                default:
                    return 1;
            }
        }

        /// <summary>
        /// Mirrors GetConversionFactor's cases. Default resolves through the class's default unit,
        /// and None or any unlisted value gives an empty string.
        /// </summary>
        public static string GetUnitTag(Units unit, UnitClasses unitClass = UnitClasses.None)
        {
            switch (unit)
            {
                case Units.Default:
                    return GetUnitTag(GetDefaultUnit(unitClass));
                //Length
                case Units.Inches:
                    return "\"";
                case Units.Feet:
                    return "'";
                case Units.Millimeters:
                    return "mm";
                case Units.Centimeters:
                    return "cm";
                case Units.Meters:
                    return "m";
                case Units.Decimenters:
                    return "dm";

                //area
                case Units.SquareFeet:
                    return "Sq Ft";
                case Units.SquareInches:
                    return "Sq In";
                case Units.SquareMeters:
                    return "Sq m";
                case Units.SquareCentimeters:
                    return "Sq cm";
                case Units.SquareMillimeters:
                    return "Sq mm";
                case Units.Acres:
                    return "Acres";
                case Units.Hectacres:
                    return "Hectacres";

                //volume
                case Units.CubicYards:
                    return "Cu Yd";
                case Units.CubicFeet:
                    return "Cu Ft";
                case Units.CubicInches:
                    return "Cu In";
                case Units.CubicCentimeters:
                    return "Cu cm";
                case Units.CubicMillimeters:
                    return "Cu mm";
                case Units.CubicMeters:
                    return "Cu m";
                case Units.Liters:
                    return "L";
                case Units.USGallons:
                    return "Gal";

                //angle
                case Units.Degrees:
                    return "Deg";
                case Units.Radians:
                    return "rad";
                case Units.Grads:
                    return "grad";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Splits decimal feet into whole feet and an inch remainder. Math.Round goes to the
        /// nearest foot, and when that overshoots the value in magnitude one foot is taken back,
        /// leaving the whole part toward zero. For example, 5.75 rounds to 6, drops to 5, and the
        /// 0.75 foot remainder becomes 9 inches, giving "5'-9\"".
        /// </summary>
        static string feetAndInches(double decimalFeet)
        {
            int feet = 0;
            string inches = "";
            bool negative = decimalFeet < 0;
            // Math.Round uses banker's rounding by default, so 2.5 rounds to 2 and -2.5 to -2. The
            // comparisons below work from whichever result it gives.
            int roundedFeet = (int)Math.Round(decimalFeet, 0);

            if (System.Math.Abs(decimalFeet) - System.Math.Abs(roundedFeet) == 0) //no inches left over after rounding.
            {
                feet = roundedFeet;
                inches = "0";
            }
            else
            {
                if (System.Math.Abs(decimalFeet) - System.Math.Abs(roundedFeet) < 0) //Rounds up, so subtract a foot.
                {
                    if (negative)
                    {
                        // For a negative value, overshooting means a more negative number, so a
                        // foot is added back: -2.75 rounds to -3 and becomes -2, leaving 9 inches.
                        feet = roundedFeet + 1;
                    }
                    else
                    {
                        feet = roundedFeet - 1;
                    }
                }
                else //rounds down, already correct # of feet.
                {
                    feet = roundedFeet;
                }

                inches = fractionalInches((System.Math.Abs(decimalFeet) - System.Math.Abs(feet)) * 12);
            }

            // fractionalInches can round up to a full "12". For example, 5.999 feet leaves 11.988
            // inches, which rounds to 16 sixteenths and carries to 12, so the foot count grows by
            // one away from zero and the result is "6'-0\"".
            if (inches == "12")
            {
                feet = negative ? feet - 1 : feet + 1;
                inches = "0";
            }

            // feet.ToString() already carries the minus sign when feet is nonzero, so one is added
            // only below a foot: -0.5 gives "-0'-6\"".
            return (negative && feet == 0 && inches != "0" ? "-" : "") + feet.ToString() + "\'-" + inches + "\"";
        }

        /// <summary>
        /// Expects a non-negative inch count, as feetAndInches passes. Whole inches are found the
        /// same way as whole feet above, and the remainder is rounded to the nearest sixteenth and
        /// shown as a reduced fraction. For example, 9.3 leaves 0.3 * 16 = 4.8, rounded to 5,
        /// giving "9 5/16".
        /// </summary>
        static string fractionalInches(double decimalInches)
        {
            int inches = 0;
            string stringInch = "";
            int roundedInches = (int)(Math.Round(decimalInches, 0));

            // An exact whole number returns at once, with no fraction.
            if (decimalInches - roundedInches == 0)
            {
                return roundedInches.ToString();
            }
            else
            {
                if (decimalInches - roundedInches < 0)
                {
                    inches = roundedInches - 1;
                }
                else
                {
                    inches = roundedInches;
                }

                double fractionalValue = System.Math.Abs(decimalInches - inches) * 16;
                int sixteenths = (int)Math.Round(fractionalValue, 0);

                switch (sixteenths)
                {
                    case 1:
                        stringInch = "1/16";
                        break;
                    case 2:
                        stringInch = "1/8";
                        break;
                    case 3:
                        stringInch = "3/16";
                        break;
                    case 4:
                        stringInch = "1/4";
                        break;
                    case 5:
                        stringInch = "5/16";
                        break;
                    case 6:
                        stringInch = "3/8";
                        break;
                    case 7:
                        stringInch = "7/16";
                        break;
                    case 8:
                        stringInch = "1/2";
                        break;
                    case 9:
                        stringInch = "9/16";
                        break;
                    case 10:
                        stringInch = "5/8";
                        break;
                    case 11:
                        stringInch = "11/16";
                        break;
                    case 12:
                        stringInch = "3/4";
                        break;
                    case 13:
                        stringInch = "13/16";
                        break;
                    case 14:
                        stringInch = "7/8";
                        break;
                    case 15:
                        stringInch = "15/16";
                        break;
                    // A remainder that rounds to 16 sixteenths becomes one more whole inch and no
                    // fraction.
                    case 16:
                        stringInch = "";
                        inches++;
                        break;
                    // Zero sixteenths, a remainder under 1/32 inch, leaves stringInch empty, so
                    // only the whole inches are returned.
                    default:
                        break;
                }

                if (stringInch == "")
                {
                    return inches.ToString();
                }
                else
                {
                    return inches.ToString() + " " + stringInch;
                }
            }
        }

        /// <summary>
        /// Rounds to the nearest whole millimetre with banker's rounding: 1.5 feet gives 457.2,
        /// shown as "457mm".
        /// </summary>
        static string millimeters(double decimalFeet)
        {
            double decimalmm = decimalFeet * (304.8);
            return ((int)Math.Round(decimalmm, 0)).ToString() + "mm";
        }

        /// <summary>
        /// Removes every double quote, then reads text with a space as whole inches plus a fraction
        /// ("6 1/2" gives 6.5) and other text as one number ("6.25" gives 6.25). A fraction alone,
        /// such as "1/2", has no space, fails the number parse and returns false.
        /// </summary>
        static bool getDecimalInches(string dimString, out double decimalInches)
        {
            string trimDimString = dimString.Trim();
            trimDimString = trimDimString.Replace("\"", "");
            if (trimDimString.Contains(" ")) //whole and fractional parts
            {
                string intPart = trimDimString.Substring(0, trimDimString.IndexOf(" "));
                bool armed = double.TryParse(intPart, out decimalInches);
                if (armed)
                {
                    double fracValue = 0;
                    string fracPart = trimDimString.Substring(trimDimString.IndexOf(" ") + 1, trimDimString.Length - trimDimString.IndexOf(" ") - 1);
                    bool armFrac = parseFraction(fracPart, out fracValue);
                    if (armFrac)
                    {
                        decimalInches = decimalInches + fracValue;
                        return true;
                    }
                }
            }
            else //just whole value 
            {
                bool armed = double.TryParse(trimDimString, out decimalInches);
                if (armed)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Splits at the first slash and divides numerator by denominator as doubles: "3/8" gives
        /// 0.375. A zero denominator gives infinity (or NaN for 0/0) and still returns true. Text
        /// without a slash, or parts that fail to parse, return false with -1.
        /// </summary>
        static bool parseFraction(string fraction, out double decimalInches)
        {
            string trimFraction = fraction.Trim();
            decimalInches = -1;

            if (trimFraction.Contains("\""))
            {
                trimFraction = trimFraction.Replace("\"", "");
            }

            if (trimFraction.Contains("/"))//whole and fractional parts
            {
                string numString = trimFraction.Substring(0, trimFraction.IndexOf("/"));
                string denomString = trimFraction.Substring(trimFraction.IndexOf("/") + 1, trimFraction.Length - trimFraction.IndexOf("/") - 1);

                double numerator = 0;
                bool armNum = double.TryParse(numString, out numerator);
                if (armNum)
                {
                    double denominator = 0;
                    bool armDenom = double.TryParse(denomString, out denominator);
                    if (armDenom)
                    {
                        decimalInches = numerator / denominator;
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
