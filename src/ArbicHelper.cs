using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Reshapes Arabic text word by word with ArabicFixer and wraps it into lines by measured width.
/// NGUI color tags like [rrggbb]...[-] stay around the words they apply to.
/// </summary>
public class ArbicHelper
{
	public class ColorTextItem
	{
		public string color;
		public string text;
		public bool withEmptySymbol;
	}

	const char empty = ' ';
	const string NO_COLOR = "NO_COLOR";

	/// <summary>
	/// Fix arabic string for UIlabel.
	/// </summary>
	/// <returns>The arbic fixed string</returns>
	/// <param name="text">Text.</param>
	/// <param name="label">Label.</param>
	public static string GetArbicStr(string text, UILabel label)
	{
		// Split string by space
		char emptyChar = empty;
		// Save the original font size.
		int fontSize = label.fontSize;

		// Shrinking is turned into height resizing so wrapping happens here at label width. For
		// other overflow modes maxWidth is unbounded, and all words stay on one line.
		if (label.overflowMethod == UILabel.Overflow.ShrinkContent) label.overflowMethod = UILabel.Overflow.ResizeHeight;

		// When using the Resize Height option, let's try to make the text fit within the desired width.
		float maxWidth = (label.overflowMethod == UILabel.Overflow.ResizeHeight) ? label.width : float.MaxValue;

		// UpdateNGUIText must run before CalculatePrintedSize so measurements use this label's
		// font and size.
		label.UpdateNGUIText();
		// For increase speed, save width of space.
		float emptyWidth = NGUIText.CalculatePrintedSize(dealWithAr(emptyChar.ToString())).x;


		// Split sourece string by space char
		string[] lines = text.Split(new char[] { emptyChar });

		// Builder of finall string. We will storea whole needed string in the builder.
		StringBuilder strBuilder = new StringBuilder();
		// line build. which will be insert into strBuilder.
		StringBuilder line = new StringBuilder();

		// We will storea all fixed arabic string with color and emply char marker in this squences
		List<ColorTextItem> tempLines = new List<ColorTextItem>();

		// We use a stack to save history color
		Stack<string> currentColor = new Stack<string>();
		currentColor.Push(NO_COLOR);

		for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
		{
			// A word starting with ']' or ending with '[' means a tag was split by a space. In
			// that case the text is returned unchanged.
			if (lines[lineIndex].StartsWith("]") || lines[lineIndex].EndsWith("["))
			{
				return text;
			}
			else
			{
				if (!string.IsNullOrEmpty(lines[lineIndex]))
				{
					tempLines.AddRange(showTextWithArFormat(lines[lineIndex], label, currentColor));
				}
			}
		}

		// Check empty string.
		if (tempLines.Count <= 0)
		{
			return text;
		}

		// For build.
		// First line is special, we need call a special function addStrToStringBuilder with param false
		addStrToStringBuilder(tempLines[0], line, false);
		// Mark this line's width
		float lineWidth = NGUIText.CalculatePrintedSize(dealWithAr(tempLines[0].text)).x;
		// Each word is inserted at the front of the line, so later words come first in the string,
		// which gives right-to-left order.
		for (int i = 1; i < tempLines.Count; i++)
		{
			// Mark the width of next string.
			float nextStrWidth = NGUIText.CalculatePrintedSize(dealWithAr(tempLines[i].text)).x;
			//check if can fit the maxWidth to avoid wrap word.
			if (lineWidth + nextStrWidth + ((tempLines[i].withEmptySymbol) ? emptyWidth : 0f) <= maxWidth)
			{
				// Calculate the next usable width.
				addStrToStringBuilder(tempLines[i], line);
				lineWidth = lineWidth + emptyWidth + nextStrWidth;
			}
			else
			{
				// If can't fit into one line, Strat a new line.
				strBuilder.Append(line);
				strBuilder.Append("\n");
				line.Remove(0, line.Length);
				// Because we are in a new line, we need to call a special function addStrToStringBuilder with param false
				addStrToStringBuilder(tempLines[i], line, false);
				// Mark the width of next string.
				lineWidth = nextStrWidth;
			}
		}
		strBuilder.Append(line);
		return strBuilder.ToString();
	}

	/// <summary>
	/// Insert a string with special format into string builder. The format is "[ffffff]aaa bbb[-]"
	/// </summary>
	/// <param name="color">Color data, such as "[ffffff]aaa bbb[-]"</param>
	/// <param name="builder">A string builder.</param>
	/// <param name="emptyChar">If is true add empty char in front of string</param>
	static private void addStrToStringBuilder(ColorTextItem color, StringBuilder builder, bool emptyChar = true)
	{
		// Check there is a color format at first
		bool hasStartColor = builder.ToString().StartsWith(string.Format("[{0}]", color.color));
		// If string has no color format and need a color format, Insert end color marker first
		if (!hasStartColor && color.color != NO_COLOR) builder.Insert(0, "[-]");
		// Insert arabic text
		// If color format at the beggining, we must insert text after the expected color format. Because in Append, we insert text front of it.
		int begain = (hasStartColor) ? 8 : 0;
		if (emptyChar && color.withEmptySymbol) builder.Insert(begain, ' ');
		// Now insert real text.
		builder.Insert(begain, dealWithAr(color.text));


		// "[-]" is inserted first and the opening tag last. For example, with builder "abc", color
		// ff0000 and text "x", the result is "[ff0000]x[-]abc".
		if (!hasStartColor && color.color != NO_COLOR) builder.Insert(0, "[" + color.color + "]");
	}

	/// <summary>
	/// Convert text with arabic language.
	/// </summary>
	/// <returns>The converted arabic string.</returns>
	/// <param name="text">Input text.</param>
	static private string dealWithAr(string text)
	{
		StringBuilder result = new StringBuilder();
		StringBuilder temp = new StringBuilder();

		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '[')
			{
				result.Insert(0, ArabicSupport.ArabicFixer.Fix(temp.ToString(), true, false));
				temp.Remove(0, temp.Length);
				temp.Append(text[i]);
			}
			else
			{
				temp.Append(text[i]);
				if (text[i] == ']')
				{
					result.Insert(0, temp.ToString());
					temp.Remove(0, temp.Length);
				}
			}
		}

		if (temp.Length > 0)
		{
			result.Insert(0, ArabicSupport.ArabicFixer.Fix(temp.ToString(), true, false));
		}

		return result.ToString();
	}

	/// <summary>
	/// Deal with color text and split text with space char
	/// </summary>
	/// <returns>The texts with special format with specify color and whether it has a 'space' marker.</returns>
	/// <param name="text">Text with color and space from outside string builder.</param>
	/// <param name="label">Label.</param>
	/// <param name="currentColor">The stack with history color.</param>
	static private List<ColorTextItem> showTextWithArFormat(string text, UILabel label, Stack<string> currentColor)
	{
		bool isFirst = true;
		char emptyChar = empty;
		// Split string by space
		string[] lines = text.Split(new char[] { emptyChar });

		// A list to save result string.
		List<ColorTextItem> result = new List<ColorTextItem>();

		// loop every string which split by space.
		for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
		{
			//Mark the count of loop , use for avoid dead loop
			int count = 0;
			string currentStr = lines[lineIndex];

			// Analyse a string to get the string without a format.
			// Loop until the string empty.
			while (!string.IsNullOrEmpty(currentStr))
			{
				count++;
				// Stops a word whose parsing makes no progress. After 50 pieces the rest of the
				// word is logged and dropped.
				if (count > 50)
				{
					Debug.LogError("Error : " + lines[lineIndex]);
					break;
				}
				// Check end color format, for instance "[-]".
				if (currentStr.StartsWith("[-]"))
				{
					// Remove the end color format string.
					currentStr = currentStr.Substring(3);
					// The bottom NO_COLOR entry is never popped, so Peek always has a value even
					// with surplus "[-]".
					if (currentColor.Count > 1)
					{
						// Remove a history when met end format
						currentColor.Pop();
					}
				}
				// Strings not start with color format and not end color format, such as "Hello there."
				else if (!currentStr.StartsWith("["))
				{
					// Get out first color format position.
					string temp = currentStr.Substring(0, currentStr.Contains("[") ? currentStr.IndexOf("[") : currentStr.Length);
					// Make a history.
					ColorTextItem tempItem = new ColorTextItem() { color = currentColor.Peek(), text = temp, withEmptySymbol = isFirst };
					// Only the first piece of a word is marked as preceded by a space. Pieces
					// after a tag inside the same word join with no space.
					isFirst = false;
					// save the history string.
					result.Add(tempItem);
					// Remove string processed.
					currentStr = currentStr.Substring(temp.Length);
				}
				// Other situsation, string start with color format, such as in start or in meddle of string.
				else
				{
					bool isValidColorFormat = true;
					// If string is in valid format, such as "[FFFFFF]"
					if (currentStr.Length >= 8 && currentStr[7] == ']')
					{
						// Mark valid format.
						for (int i = 1; i < 7; i++)
						{
							if (currentStr[i] < '0' || currentStr[i] > '9')
							{
								if (currentStr[i] < 'a' || currentStr[i] > 'z')
								{
									if (currentStr[i] < 'A' || currentStr[i] > 'Z')
									{
										isValidColorFormat = false;
										break;
									}
								}
							}
						}
					}
					else
					{
						isValidColorFormat = false;
					}

					// If it is a valid color format
					if (isValidColorFormat)
					{
						currentColor.Push(currentStr.Substring(1, 6));
						currentStr = currentStr.Substring(8);
					}
					// If some thing like "[aa]"
					else
					{
						// Get out whole valid format which start and end with '[' and ']'
						string temp = currentStr.Substring(0, currentStr.Contains("]") ? currentStr.IndexOf("]") + 1 : currentStr.Length);
						// Save it.
						ColorTextItem tempItem = new ColorTextItem() { color = currentColor.Peek(), text = temp, withEmptySymbol = isFirst };
						isFirst = false;
						result.Add(tempItem);
						// Remove the string processed.
						currentStr = currentStr.Substring(temp.Length);
					}
				}
			}
		}

		return result;
	}
}
