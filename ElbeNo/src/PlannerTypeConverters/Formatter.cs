/*
 * Turns a numeric code into a display label for data binding. Convert compares the value's string
 * form against four fixed codes and returns the matching label; any other value comes back as its
 * own string. A missing or empty parameter, or a null value, yields an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PlannerTypeConverters
{
    public class Formatter : IValueConverter
    {
        /// <summary>
        /// The parameter only switches formatting on; its text is never used.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String strFormatResult;

            strFormatResult = String.Empty;
            if (parameter != null)
            {
                string strParameter = parameter.ToString();

                if (!String.IsNullOrEmpty(strParameter))
                {
                    if (value != null)
                    {
                        strFormatResult = value.ToString();

                        // Matching uses the value's string form, so an int 3 becomes "3" and gives
                        // "Replace Tires", while 7 stays "7" through the default branch.
                        switch (value.ToString())
                        {
                            case "0":   //Damage Repair
                                {
                                    strFormatResult = "Damage Repair";
                                    break;
                                }
                            case "1":   //Filter Change
                                {
                                    strFormatResult = "Filter Change";
                                    break;
                                }
                            case "2":   //Oil Change
                                {
                                    strFormatResult = "Oil Change";
                                    break;
                                }
                            case "3":   //Tire Change
                                {
                                    strFormatResult = "Replace Tires";
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }
                    }
                }
            }

            return strFormatResult;
        }

        /// <summary>
        /// Returns the value unchanged, so a displayed label is not turned back into its code.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
