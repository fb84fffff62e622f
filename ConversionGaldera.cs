/*
 * Converts between Galdera's compact text formats and XML Schema or .NET values: "yyyyMMdd" and
 * "yyyyMMddTHHmmss" dates to and from "yyyy-MM-dd" forms, multi-line text to and from rec/line XML
 * fragments, and "1"/"0"/"2" flags to and from booleans. All members are static and keep no state,
 * so each call stands alone. Pairs such as FromGalderaText and ToGalderaText mirror each other.
 * Empty input maps to a fixed default. Non-empty input shorter than the fixed offsets throws from
 * Substring.
 */
using System;
using System.Text;
using System.Xml;
using System.Globalization;
using System.Web;

public class ConversionGaldera
{
	#region GalderaDateConversions
	public static string GalderaDateTimeToXMLSchemaDateTime(string datatime)
	{
		// Stripping dashes and colons first lets "2004-03-05T10:20:30" and "20040305T102030" reach
		// the same fixed-offset parsing. Both become "20040305T102030" and then
		// "2004-03-05T10:20:30".
		datatime = datatime.Replace("-", "");
		datatime = datatime.Replace(":", "");

		if (datatime.Equals(""))
		{
			return "1900-01-01T00:00:00";
		}

		char[] dateSeperator = {'T'};
		string[] splitArray;
		string retval;

		splitArray = datatime.Split(dateSeperator);

		// With no 'T', the date part needs at least eight characters, and the time is set to
		// midnight.
		if (splitArray.Length == 1) // Only date
		{
			retval = splitArray[0].Substring(0,4) + "-" +
				splitArray[0].Substring(4,2) + "-" +
				splitArray[0].Substring(6,2) + "T" +
				"00:00:00";
		}
		else
		{
			retval = splitArray[0].Substring(0,4) + "-" +
				splitArray[0].Substring(4,2) + "-" +
				splitArray[0].Substring(6,2) + "T" +
				splitArray[1].Substring(0,2) + ":" +
				splitArray[1].Substring(2,2) + ":" +
				splitArray[1].Substring(4,2);
		}
		return retval;
	}

	public static string GalderaDateToXMLSchemaDate(string datatime)
	{

		// "0" also counts as no date. Otherwise "20040305" becomes "2004-03-05".
		if (datatime.Equals("") || datatime.Equals("0"))
		{
			return "1900-01-01";
		}

		string retval;

		retval = datatime.Substring(0,4) + "-" + datatime.Substring(4,2) + "-" + datatime.Substring(6,2);

		return retval;
	}

	public static string XMLSchemaDateTimeToGalderaDateTime(string datatime)
	{
		if (datatime == "")
		{
			return "";
		}
		// Any value in the year 1960 converts to an empty Galdera value; other years are re-packed,
		// for example "2004-03-05T10:20:30" becomes "20040305T102030".
		if (datatime.Substring(0, 4).Equals("1960"))
		{
			return "";
		}

		char[] dateSeperator = {'T'};
		string[] splitArray;
		string retval;

		splitArray = datatime.Split(dateSeperator);

		if (splitArray.Length == 1) // Only date
		{
			// Offsets 5 and 8 skip the dashes of "yyyy-MM-dd", so "2004-03-05" becomes "20040305".
			retval = splitArray[0].Substring(0,4) + splitArray[0].Substring(5,2) + splitArray[0].Substring(8,2);
		}
		else
		{
			retval = splitArray[0].Substring(0,4) +
				splitArray[0].Substring(5,2) +
				splitArray[0].Substring(8,2) + "T" +
				splitArray[1].Substring(0,2) +
				splitArray[1].Substring(3,2) +
				splitArray[1].Substring(6,2);
		}


		return retval;
	}

	public static string XMLSchemaDateToGalderaDate(string date)
	{
		if (date.Equals(""))
		{
			return "";
		}


		if (date.Substring(0, 4).Equals("1960"))
		{
			return "";
		}

		// Like the date-time version, an empty value or a year of 1960 gives an empty result, and
		// "2004-03-05" becomes "20040305".
		string retval = date.Substring(0,4) + date.Substring(5,2) + date.Substring(8,2);

		return retval;
	}
	#region ConvertToAndFromGalderaText
	public static string FromGalderaText (XmlNode txtNode) 
	{
		StringBuilder tmpVal = new StringBuilder();
		// Each rec element holds one line. A '\n' is added only when that line's rec has a
		// following sibling node, so the last line gets no trailing newline.
		XmlNodeList newLines = txtNode.SelectNodes("rec/line");
		foreach (XmlNode line in newLines)
		{
			tmpVal.Append(line.InnerText);
			if (line.ParentNode.NextSibling != null)
			{
				tmpVal.Append('\n');
			}
		}//end foreach
		return tmpVal.ToString();
	}

	public static string ToGalderaText (string txt)
	{
		string newText = "";
		if (string.IsNullOrEmpty(txt)) return "";

        // Each '\n'-separated line becomes its own HTML-encoded rec/line pair, the reverse of
        // FromGalderaText. A "\r\n" ending leaves '\r' at the end of each line.
        string[] t = txt.Split('\n');
        if (t.Length > 0)
        {            
            for (int i = 0, s = t.Length; i < s; i++)
            {
                newText = newText + "<rec><line>" + HttpUtility.HtmlEncode(t[i]) + "</line></rec>";
            }
        }
		return newText;
	}
	#endregion
	#endregion

	#region Boolean

	/// <summary>
	/// Only "1" is true. "2", which FromBooleanToYesNo writes for false, and any other string,
	/// including null, give false.
	/// </summary>
	public static bool FromYesNoToBoolean(string myBoolean)
	{
		if (myBoolean == "1")
		{
			return true;
		}
		return false;
	}

	public static string FromBooleanToYesNo(bool b)
	{
		if (!b)
		{
			return "2";
		}
		return "1";
	}

	/// <summary>
	/// "0" and every unrecognised value both give false, so the result cannot show an invalid flag.
	/// </summary>
	public static bool ToBoolean(string b)
	{
		if (b == "1")
		{
			return true;
		}
		else if (b == "0")
		{
			return false;
		}

		return false;
	}

	public static string FromBoolean(bool b)
	{
		if (!b)
		{
			return "0";
		}
		return "1";
	}

	#endregion

	#region DateTime

	public static string FromISODate (DateTime dateTime)
	{
		// DateTime.MinValue stands for an empty date, the reverse of ToISODate turning an empty
		// string into MinValue.
		if (dateTime == DateTime.MinValue)
		{
			return string.Empty;
		}
		StringBuilder builder = new StringBuilder();
		// Month, day, hour, minute and second are zero-padded to two digits, while the year is
		// written as is. For example, 2004-03-05 09:07:02 gives "20040305T090702".
		builder.Append(dateTime.Year);

		if (dateTime.Month < 10) 
		{ 
			builder.Append('0'); 
		}
		builder.Append(dateTime.Month);

		if (dateTime.Day < 10)
		{
			builder.Append('0'); 
		}
		builder.Append(dateTime.Day);

		builder.Append('T');

		if (dateTime.Hour < 10)
		{
			builder.Append('0'); 
		}
        builder.Append(dateTime.Hour);

        if (dateTime.Minute < 10)
        {
            builder.Append('0');
        }
        builder.Append(dateTime.Minute);

        if (dateTime.Second < 10)
        {
            builder.Append('0');
        }
        builder.Append(dateTime.Second);
    
        return builder.ToString();
	}

	public static DateTime ToISODate(string dateTime)
	{
		if (string.IsNullOrEmpty(dateTime))
		{
			return DateTime.MinValue;
		}
		// Strings without '/' are read at fixed offsets, and a 'T' anywhere adds the time from
		// offsets 9, 11 and 13. Strings containing '/' go to DateTime.Parse with the current
		// culture.
		if (dateTime.IndexOf("/") == -1)
		{
			string year = dateTime.Substring(0,4);
			string month = dateTime.Substring(4,2);
			string day = dateTime.Substring(6,2);

			string hour = "0";
			string mins = "0";
			string sec = "0";
			if (dateTime.IndexOf("T") != -1) 
			{
				hour = dateTime.Substring(9,2);
				mins = dateTime.Substring(11,2);
				sec = dateTime.Substring(13,2);

			}

			return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(mins), Convert.ToInt32(sec));
		}
		return DateTime.Parse(dateTime);
	}

	/// <summary>
	/// Pads month and day the same way FromISODate does, so 2004, 3, 5 gives "20040305".
	/// </summary>
	private static string FromDate(int year, int month, int day)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(year);

		if (month < 10) 
		{ 
			builder.Append('0'); 
		}
		builder.Append(month);

		if (day < 10)
		{
			builder.Append('0'); 
		}
		builder.Append(day);

		return builder.ToString();
	}

	public static string FromDateTime (DateTime dateTime)
	{
		return FromDate(dateTime.Year, dateTime.Month, dateTime.Day);
	}

	public static DateTime ToDateTime(string dateTime)
	{
		if (string.IsNullOrEmpty(dateTime))
		{
			return DateTime.MinValue;
		}
		// Only the first eight characters are read, so any time part after them is ignored.
		if (dateTime.IndexOf("/") == -1)
		{
			string year = dateTime.Substring(0,4);
			string month = dateTime.Substring(4,2);
			string day = dateTime.Substring(6,2);

			return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
		}
		return DateTime.Parse(dateTime);
	}
	#endregion

	#region Number

	public static double ToDouble(string myDouble)
	{
		// The invariant culture fixes '.' as the decimal separator regardless of machine settings,
		// matching ToString(double).
		return Convert.ToDouble(myDouble, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
	}

	public static int ToInt32(string myInt32)
	{
		return Convert.ToInt32(myInt32);
	}

	#endregion

	#region String

	public static string ToString(DateTime dateTime)
	{
		// Unlike the number conversions, this uses the current culture's date format.
		return Convert.ToString(dateTime);
	}

	public static string ToString(int i)
	{
		return Convert.ToString(i);
	}

	public static string ToString(double d)
	{
		return Convert.ToString(d, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
	}

	public static string ToString(bool b)
	{
		if (!b)
		{
			return "0";
		}
		return "1";
	}

	public static string Encode(string s)
	{
		// '&' has to be replaced first, or the ampersands added for &lt; and &gt; would be escaped
		// a second time.
		string retVal = s.Replace("&", "&amp;");
		retVal = retVal.Replace("<", "&lt;");
		retVal = retVal.Replace(">", "&gt;");

		return retVal;
	}
	#endregion
}
