using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

/// <summary>
/// Rewrites casts like (TagEnum)12 or (TagEnum)0x1A in .cs files under dataPath+m_path into
/// TagEnum.&lt;name&gt;, splitting each line on commas.
/// </summary>
public class ChangeTagEnum : MonoBehaviour
{
	public bool m_isStart;
	private string applicationDataPath;
	public string m_path = "/Assembly-CSharp/Core";

	private void Awake()
	{
		// Application.dataPath may only be read on the main thread, so it is cached here for the
		// worker thread.
		this.applicationDataPath = Application.dataPath;
	}
	private void Update()
	{
		if (this.m_isStart)
		{
			this.m_isStart = false;
			// A foreground thread keeps running to the end even if the player quits during the
			// rewrite.
			Thread thread = new Thread(new ThreadStart(this.ReplaceTagThread))
			{
				IsBackground = false
			};
			thread.Start();
		}
	}
	private void ReplaceTagThread()
	{
		string text = this.applicationDataPath + this.m_path;
		Debug.LogError(text);
		DirectoryInfo directoryInfo = new DirectoryInfo(text);
		FileInfo[] files = directoryInfo.GetFiles("*.cs", SearchOption.AllDirectories);
		for (int i = 0; i < files.Length; i++)
		{
			bool flag = false;
			bool flag2 = false;
			FileInfo fileInfo = files[i];
			if (!fileInfo.Name.Contains("ChangeTagEnum"))
			{
				try
				{
					string[] array = File.ReadAllLines(fileInfo.ToString());
					for (int j = 0; j < array.Length; j++)
					{
						flag2 = false;
						string[] array4 = array[j].Split(new char[]
						{
							','
						});
						array[j] = string.Empty;
						for (int k = 0; k < array4.Length; k++)
						{
							flag = false;
							int num5 = 0;
							string text2 = array4[k];
							if (text2.Contains("(TagEnum)"))
							{
								// Index just past the cast; the first character after it must
								// be a digit for the cast to count as numeric.
								num5 = text2.IndexOf("(TagEnum)");
								int num = num5 + "(TagEnum)".Length;
								if (num < text2.Length)
								{
									string text3 = text2.Substring(num, 1);
									Debug.LogError("_s=====" + text3);
									if (new Regex("^[0-9]+$").IsMatch(text3))
									{
										text2 = array4[k].Replace("(TagEnum)", string.Empty);
										flag = true;
									}
									else
									{
										flag = false;
									}
								}
								else
								{
									flag = false;
								}
							}
							string text4 = string.Empty;
							string text5 = string.Empty;
							if (text2.Contains("0x") && flag)
							{
								Debug.Log(text2);
								// Starts one character before 'x' so the hex text includes the
								// leading "0" that Convert.ToInt32 with base 16 accepts.
								int num2 = text2.LastIndexOf("x") - 1;
								text4 = text2.Substring(0, num2);
								Debug.Log(text4);
								string text6 = text2.Substring(num2);
								int num3 = text6.Length;
								for (int l = 0; l < text6.Length; l++)
								{
									if (!new Regex("^[A-Za-z0-9]").IsMatch(text6[l].ToString()))
									{
										Debug.Log(text6[l]);
										num3 = l;
										break;
									}
								}
								text5 = text6.Substring(num3);
								text6 = text6.Substring(0, num3).Trim();
								Debug.Log(text6.Length);
								int value = Convert.ToInt32(text6, 16);
								text2 = value.ToString();
								num5 = 0;
								Debug.Log(text2);
							}
							if (flag)
							{
								Match match = new Regex("(\\d+)").Match(text2, num5);
								string text7 = match.Groups[0].Value.ToString();
								if (match.Success)
								{
									int num4 = text2.Length;
									for (int m = num5; m < text2.Length; m++)
									{
										if (new Regex("^[0-9]+$").IsMatch(text2[m].ToString()))
										{
											Debug.Log(text2[m]);
											num4 = m;
											break;
										}
									}
									if (text4 == string.Empty)
									{
										text4 = text2.Substring(0, num4);
									}
									if (text5 == string.Empty)
									{
										text5 = text2.Substring(num4 + text7.Length);
									}
									text2 = text7;
								}
							}
							bool flag3 = new Regex("^[0-9]+$").IsMatch(text2.Trim());
							if (flag3 && flag)
							{
								string text8 = "TagEnum.none";
								// Enum.Parse on a digit string returns that numeric value even if
								// no member is defined for it; ToString then prints the number.
								TagEnum tagEnum = (TagEnum)Enum.Parse(typeof(TagEnum), text2);
								text8 = Enum.IsDefined(typeof(TagEnum), tagEnum) ? text8.Replace("none", tagEnum.ToString()) : "(TagEnum)" + text2;
								text2 = text4 + text8 + text5;
								flag2 = true;
								Debug.Log(text2);
							}
							string text9 = string.Empty;
							if (k != array4.Length - 1)
							{
								text9 = ",";
							}
							array[j] += text2 + text9;
						}
						if (flag2)
						{
							// The whole file is written again after each changed line, not once
							// per file.
							File.WriteAllLines(fileInfo.ToString(), array, Encoding.UTF8);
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
					Debug.LogError(fileInfo.Name + "@error" + ex);
				}
			}
		}
		Debug.Log("============end================");
	}
}
