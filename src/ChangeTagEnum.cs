/*
 * Rewrites numeric TagEnum casts in the project's .cs files into named enum members. Ticking
 * m_isStart in the inspector makes Update clear the flag and start a worker thread. That thread
 * scans every .cs file under Application.dataPath + m_path, splits each line on commas and
 * converts each piece whose "(TagEnum)" cast is followed directly by a digit. Application.dataPath
 * is cached in Awake so that the worker thread only reads the stored string.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

public class ChangeTagEnum : MonoBehaviour
{
	public bool m_isStart;
	private string applicationDataPath;
	public string m_path = "/Assembly-CSharp/Core";

	private void Awake()
	{
		this.applicationDataPath = Application.dataPath;
	}
	private void Update()
	{
		if (this.m_isStart)
		{
			this.m_isStart = false;
			// IsBackground false keeps the process alive until the scan finishes.
			Thread thread = new Thread(new ThreadStart(this.ReplaceTagThread))
			{
				IsBackground = false
			};
			thread.Start();
		}
	}
	private void ReplaceTagThread()
	{
		string directoryPath = this.applicationDataPath + this.m_path;
		Debug.LogError(directoryPath);
		DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);
		FileInfo[] files = directoryInfo.GetFiles("*.cs", SearchOption.AllDirectories);
		for (int i = 0; i < files.Length; i++)
		{
			bool isNumericCast = false;
			bool lineChanged = false;
			FileInfo fileInfo = files[i];
			if (!fileInfo.Name.Contains("ChangeTagEnum"))
			{
				try
				{
					string[] lines = File.ReadAllLines(fileInfo.ToString());
					for (int j = 0; j < lines.Length; j++)
					{
						lineChanged = false;
						string[] parts = lines[j].Split(new char[]
						{
							','
						});
						// The line is rebuilt from its pieces and rejoined with commas, whether or
						// not any piece changed.
						lines[j] = string.Empty;
						for (int k = 0; k < parts.Length; k++)
						{
							isNumericCast = false;
							int castIndex = 0;
							string part = parts[k];
							if (part.Contains("(TagEnum)"))
							{
								// Index just past the cast; the first character after it must
								// be a digit for the cast to count as numeric.
								castIndex = part.IndexOf("(TagEnum)");
								int afterCast = castIndex + "(TagEnum)".Length;
								if (afterCast < part.Length)
								{
									string firstChar = part.Substring(afterCast, 1);
									Debug.LogError("_s=====" + firstChar);
									if (new Regex("^[0-9]+$").IsMatch(firstChar))
									{
										part = parts[k].Replace("(TagEnum)", string.Empty);
										isNumericCast = true;
									}
									else
									{
										isNumericCast = false;
									}
								}
								else
								{
									isNumericCast = false;
								}
							}
							string prefix = string.Empty;
							string suffix = string.Empty;
							if (part.Contains("0x") && isNumericCast)
							{
								Debug.Log(part);
								// Hex path: once the cast is removed, "(TagEnum)0x1A)" leaves
								// "0x1A)". The hex text runs from the "0" up to the first
								// character that is not a letter or digit, so the prefix is the
								// text before "0" and the suffix is ")". Convert.ToInt32 with base
								// 16 accepts the "0x" prefix and gives 26.
								int hexStart = part.LastIndexOf("x") - 1;
								prefix = part.Substring(0, hexStart);
								Debug.Log(prefix);
								string hexText = part.Substring(hexStart);
								int hexEnd = hexText.Length;
								for (int l = 0; l < hexText.Length; l++)
								{
									if (!new Regex("^[A-Za-z0-9]").IsMatch(hexText[l].ToString()))
									{
										Debug.Log(hexText[l]);
										hexEnd = l;
										break;
									}
								}
								suffix = hexText.Substring(hexEnd);
								hexText = hexText.Substring(0, hexEnd).Trim();
								Debug.Log(hexText.Length);
								int value = Convert.ToInt32(hexText, 16);
								part = value.ToString();
								castIndex = 0;
								Debug.Log(part);
							}
							if (isNumericCast)
							{
								// Finds the first digit run at or after the cast position and
								// splits the piece around it, keeping any prefix or suffix already
								// set by the hex path. Example: " x = (TagEnum)5;" becomes " x =
								// 5;", giving prefix " x = ", digits "5" and suffix ";".
								Match match = new Regex("(\\d+)").Match(part, castIndex);
								string digits = match.Groups[0].Value.ToString();
								if (match.Success)
								{
									int digitStart = part.Length;
									for (int m = castIndex; m < part.Length; m++)
									{
										if (new Regex("^[0-9]+$").IsMatch(part[m].ToString()))
										{
											Debug.Log(part[m]);
											digitStart = m;
											break;
										}
									}
									if (prefix == string.Empty)
									{
										prefix = part.Substring(0, digitStart);
									}
									if (suffix == string.Empty)
									{
										suffix = part.Substring(digitStart + digits.Length);
									}
									part = digits;
								}
							}
							bool isNumber = new Regex("^[0-9]+$").IsMatch(part.Trim());
							if (isNumber && isNumericCast)
							{
								string tagText = "TagEnum.none";
								TagEnum tagEnum = (TagEnum)Enum.Parse(typeof(TagEnum), part);
								// A defined value becomes "TagEnum." plus the member name; an
								// undefined one gets its cast back as "(TagEnum)" plus the decimal
								// number, so hex literals end up in decimal either way.
								tagText = Enum.IsDefined(typeof(TagEnum), tagEnum) ? tagText.Replace("none", tagEnum.ToString()) : "(TagEnum)" + part;
								part = prefix + tagText + suffix;
								lineChanged = true;
								Debug.Log(part);
							}
							string separator = string.Empty;
							if (k != parts.Length - 1)
							{
								separator = ",";
							}
							lines[j] += part + separator;
						}
						// The whole file is written each time a line changes, so a file with
						// several changed lines is saved several times, and a later exception
						// leaves the earlier lines already written.
						if (lineChanged)
						{
							File.WriteAllLines(fileInfo.ToString(), lines, Encoding.UTF8);
							Debug.LogError(string.Format("========{0}____更改成功{1}行==========", fileInfo.Name, j));
						}
						else
						{
							Debug.Log(string.Format("========={0}____跳过{1}行==========", fileInfo.Name, j));
						}
					}
				}
				catch (Exception ex)
				{
					// Errors are logged per file, and the scan moves on to the next file.
					Debug.LogError(fileInfo.Name + "@error" + ex);
				}
			}
		}
		Debug.Log("============end================");
	}
}
