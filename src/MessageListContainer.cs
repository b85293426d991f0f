/*
 * Keeps every added line of text with its colour and tracks a window of fixed height over them,
 * returning that window on request. Init must run first, since it creates the list. AddString
 * jumps the window to the newest lines. The scroll and page calls shift it by one line or by one
 * window height, clamped to the list.
 */
using System;
using System.Collections.Generic;

public class MessageListContainer
{
	public class Line
	{
		public string text;

		public string color;
	}

	private List<Line> m_Lines;

	private int m_CurStartLine;

	private int m_ViewableLines;

	public MessageListContainer()
	{
	}

	public void Init(int num_visible_lines)
	{
		m_Lines = new List<Line>();
		m_ViewableLines = num_visible_lines;
		m_CurStartLine = 0;
	}

	public void AddString(string message, string color)
	{
		Line line = new Line { text = message, color = color };
		m_Lines.Add(line);
		// Moves the window to show the last lines. With 10 lines and 4 viewable, the start becomes
		// 6; with 3 lines it stays 0.
		m_CurStartLine = Math.Max(0, m_Lines.Count - m_ViewableLines);
	}

	public void ScrollUp()
	{
		AdjustStartLine(-1);
	}

	public void ScrollDown()
	{
		AdjustStartLine(1);
	}

	public void PageUp()
	{
		// Page moves clamp at both ends. With 10 lines, 4 viewable and a start of 6, one PageUp
		// gives 2; a second gives -2, which is raised to 0.
		AdjustStartLine(-m_ViewableLines);
	}

	public void PageDown()
	{
		AdjustStartLine(m_ViewableLines);
	}

	private void AdjustStartLine(int num_lines_to_scroll)
	{
		m_CurStartLine += num_lines_to_scroll;
		m_CurStartLine = Math.Max(0, m_CurStartLine);
		// With no more lines than fit, the start is held at 0.
		if (m_Lines.Count > m_ViewableLines)
		{
			m_CurStartLine = Math.Min(m_Lines.Count - m_ViewableLines, m_CurStartLine);
		}
		else
		{
			m_CurStartLine = 0;
		}
	}

	public List<Line> GetViewableLines()
	{
		// Returns a new list, shorter than the window when fewer lines exist than fit.
		int endLine = Math.Min(m_CurStartLine + m_ViewableLines, m_Lines.Count);
		List<Line> lines = new List<Line>();
		for (int i = m_CurStartLine; i < endLine; i++)
		{
			lines.Add(m_Lines[i]);
		}
		return lines;
	}
}
