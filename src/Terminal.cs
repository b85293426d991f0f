using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * core logic for the in-game Quake style terminal
 */
public class Terminal : MonoBehaviour
{
	private bool m_enabled;

	private string m_currentCommand;

	private MessageListContainer m_messages;

	private List<Command> m_commands;

	private List<Command> m_matches;

	private UILabel m_terminalLabel;
	private UILabel m_ghostLabel;
	private UILabel m_helpLabel;

	private int m_tabCount;
	private bool m_wasTabPressed;
	private float m_cooldown_delete;
	private float m_cooldown_delete_max;
	private float m_delay_begin_auto_delete;
	private DateTime m_timestamp_pressed_delete;

	/** the history of all commands entered by the user */
	private List<string> m_commandHistory = new List<string>();

	/** the index into the command history for cycling through previous commands using the left/right arrow keys */
	private int m_historyPtr;

	/** used to define all the terminal macros */
	private struct Command
	{
		public string name;
		public string helpformatstring;
		public string helptext;
		public Action<Terminal, string[]> callback;
	}

	public Terminal()
	{
		m_currentCommand = string.Empty;
		m_commandHistory = new List<string>();
	}

	/** the *real* constructor, called when the terminal is set up */
	public void Init ()
	{
		m_messages = new MessageListContainer();

		// Visible line count is a quarter of the screen height divided by 25, floored at 6; a 600
		// pixel screen gives 12, a 240 pixel screen gives 4 and is raised to 6.
		int messageSize = Screen.height / 2 / 25;
		messageSize = Math.Max(messageSize, 6);
		m_messages.Init(messageSize);

		m_commands = new List<Command>();

		AddCommand("help", "help <noverbose>", "show available commands", callbackHelp);

		m_terminalLabel = this.transform.FindChild("TerminalLabel").GetComponent<UILabel>();
		m_ghostLabel = this.transform.FindChild("GhostLabel").GetComponent<UILabel>();
		m_helpLabel = this.transform.FindChild("HelpLabel").GetComponent<UILabel>();
		// Starts squashed flat so the terminal is hidden until Open tweens it to full height.
		gameObject.transform.localScale = new Vector3(1f, 0.0001f, 1f);

		m_tabCount = 0;
		m_wasTabPressed = false;
		m_matches = new List<Command>();

		m_cooldown_delete = 0f;
		m_cooldown_delete_max = 0.6f;
		m_delay_begin_auto_delete = 0.5f;
	}

	private void LateUpdate()
	{
		if(Input.anyKeyDown)
		{
			// Any key other than tab clears this flag, so the next Refresh rebuilds the match list
			// from what was typed.
			m_wasTabPressed = false;
			if(Input.GetKeyDown(KeyCode.Return))
			{
				if(m_enabled)
					ExecuteNextCommand();
			}
			else if(Input.GetKeyDown(KeyCode.BackQuote))
			{
				if(m_enabled)
					Close();
				else
					Open();
			}
			else if(Input.GetKeyDown(KeyCode.RightArrow))
			{
				if(m_commandHistory.Count > 0)
				{
					// Right arrow reads the current slot and then advances, wrapping to the start
					// once it passes the last entry.
					m_currentCommand = m_commandHistory[m_historyPtr++];
					Refresh();
					if(m_historyPtr >= m_commandHistory.Count)
						m_historyPtr = 0;
				}
			}
			else if(Input.GetKeyDown(KeyCode.LeftArrow))
			{
				if(m_commandHistory.Count > 0)
				{
					// Left arrow reads the current slot and then steps back; at the oldest entry
					// it stays at zero instead of wrapping.
					m_currentCommand = m_commandHistory[m_historyPtr--];
					Refresh();
					if(m_historyPtr < 0)
						m_historyPtr = 0;
				}
			}
			else if(Input.GetKeyDown(KeyCode.UpArrow))
			{
				m_messages.ScrollUp();
				Refresh();
			}
			else if(Input.GetKeyDown(KeyCode.PageUp))
			{
				m_messages.PageUp();
				Refresh();
			}
			else if(Input.GetKeyDown(KeyCode.PageDown))
			{
				m_messages.PageDown();
				Refresh();
			}
			else if(Input.GetKeyDown(KeyCode.Tab))
			{
				m_wasTabPressed = true;
				m_tabCount++;
				// Each tab press moves to the next match, and GetMatch wraps the count around the
				// list; with no matches the unnamed default command gives an empty name, so the
				// input is cleared.
				m_currentCommand = GetMatch(m_tabCount).name ?? string.Empty;
				Refresh();
			}
			else if((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftCommand)) && Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.Insert) || Input.GetKeyDown(KeyCode.DownArrow))
			{
				//check clipboard for string
				m_currentCommand += NGUITools.clipboard;
			}
		}

		if(Input.anyKey)
		{
			if(m_enabled)
			{
				//	__BEGIN__ code to enable the reset character feature... 
				if(Input.GetKeyDown(KeyCode.Backspace))
				{
					// The first press deletes one character immediately and records when the key
					// went down; repeat deletion starts only after the key has been held for the
					// begin delay.
					m_timestamp_pressed_delete = DateTime.Now;
					m_cooldown_delete = m_cooldown_delete_max;

					if(m_currentCommand.Length > 0)
					{
						m_currentCommand = m_currentCommand.Substring(0, m_currentCommand.Length - 1);
						Refresh();
					}
				}
				
				//	these are called once per frame
				if(Input.GetKey(KeyCode.Backspace))
				{
					TimeSpan time_lapse = DateTime.Now - m_timestamp_pressed_delete;

					if(time_lapse.TotalSeconds >= m_delay_begin_auto_delete)
					{
						if(m_cooldown_delete <= 0f)
						{
							m_cooldown_delete = m_cooldown_delete_max;
					
							if(m_currentCommand.Length > 0)
							{
								m_currentCommand = m_currentCommand.Substring(0, m_currentCommand.Length - 1);
								Refresh();
							}
						}
						else
						{
							// The cooldown counts down by the fixed timestep once per frame, not
							// by real frame time, so the repeat speed depends on frame rate.
							m_cooldown_delete -= Time.fixedDeltaTime;
						}
					}
				}
				//	__END__
			}
		}
		
		if(!string.IsNullOrEmpty(Input.inputString) && m_enabled)
		{
			string tcommand = Input.inputString;
			bool strip = true;
			// Input.inputString can carry the toggle key, line breaks, backspace, tab or the V of
			// a paste shortcut; these are stripped repeatedly until none remain so only printable
			// text is appended.
			while(strip)
			{
				strip = false;
				if(tcommand.StartsWith("`"))
				{
					tcommand = tcommand.Substring(1);
					strip = true;
				}
				if(tcommand.StartsWith(Util.GetLineBreak()))
				{
					tcommand = tcommand.Substring(Util.GetLineBreak().Length);
					strip = true;
				}
				if(tcommand.StartsWith("\r"))
				{
					tcommand = tcommand.Substring(1);
					strip = true;
				}
				if(tcommand.StartsWith("\n"))
				{
					tcommand = tcommand.Substring(1);
					strip = true;
				}
				if(tcommand.EndsWith("\b"))
				{
					tcommand = tcommand.Substring(0,tcommand.Length-1);
					strip = true;
				}
				if(tcommand.EndsWith("\t"))
				{
					tcommand = tcommand.Substring(0,tcommand.Length-1);
					strip = true;
				}
				if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftCommand))
				{
					if(Input.GetKeyDown(KeyCode.V) && tcommand.EndsWith("v"))
					{
						// When the paste shortcut is held, the whole chunk is dropped because the
						// clipboard text is added separately in the key handling above.
						tcommand = string.Empty;
                        strip = true;
					}
				}
			}
		
			m_currentCommand += tcommand;
			
		 	Refresh();
		}
	}

	/** Begin tweening the terminal into view */
	public void Open()
	{
		gameObject.transform.localScale = new Vector3(1f, 0.01f, 1f);
		TweenScale ts = TweenScale.Begin(gameObject, 0.2f, new Vector3(1f, 1f, 1f));
		
		ts.method = UITweener.Method.EaseInOut;
		ts.eventReceiver = gameObject;
		// Labels are shown only after the grow tween finishes, so text does not appear on a
		// half-open terminal.
		ts.callWhenFinished = "ShowLabel";
		
		m_enabled = true;
	}
	
	/** Show or hide the terminal labels once the grow tween has finished */
	public void ShowLabel()
	{
		NGUITools.SetActive(m_terminalLabel.gameObject, m_enabled);
		NGUITools.SetActive(m_ghostLabel.gameObject, m_enabled);
	}

	/** hide the terminal from view */
	public void Close()
	{		
		TweenScale.Begin(gameObject, 0.2f, new Vector3(1f, 0.01f, 1f));
		NGUITools.SetActive(m_terminalLabel.gameObject, false);		
		NGUITools.SetActive(m_ghostLabel.gameObject, false);
		m_enabled = false;
	}

	/** update the terminal label with the latest text from the currently entered command */
	public void Refresh()
	{
		//get the list of visible messages
		List<MessageListContainer.Line> lines = m_messages.GetViewableLines();

		//output the message list
		string output = string.Empty;
		foreach(MessageListContainer.Line line in lines)
		{
			output += "[" + line.color + "]" + line.text + "[-]" + Util.GetLineBreak();
		}

		//show the user the current command
		output += Util.GetLineBreak() + "[00FF00]> " + m_currentCommand;

		//list matching command
		if(!m_wasTabPressed)
		{
			m_tabCount = 0;
			FindMatches(m_currentCommand);
		}
		
		Command selectedCommand = GetMatch(m_tabCount);

		m_ghostLabel.text = "[449944]> " + selectedCommand.name;
		m_helpLabel.text = "[AAAAAA]" + selectedCommand.helptext + "[-]\n[FFFF99]" + selectedCommand.helpformatstring;

		//update out terminal text
		m_terminalLabel.text = output;
	}

	/** command callback function to show a list of all the available commands */
	public void callbackHelp(Terminal terminal, string[] args)
	{
		foreach(Command command in m_commands)
		{
			AddString(Util.GetLineBreak() + command.name, "CCCCFF");
			
			// Verbose output is the default; only an exact second argument of "noverbose" shows
			// names alone.
			if(args.Length <= 1 || !args[1].Equals("noverbose"))
			{
				AddString("Format: " + command.helpformatstring, "FFFFFF");
				AddString(command.helptext, "FFFFFF");
			}
		}
	}

	/** add a message to the terminal */
	public void AddString(string message, string color)
	{
		if(!Util.IsMobileDevice())
		{
			m_messages.AddString(message, color);
			Refresh();
		}
		else
			DebugMessage.Add(message);
	}

	/** register a new command with the terminal */
	public void AddCommand(string name, string helpformatstring, string helptext, Action<Terminal, string[]> callback)
	{
		Command command;

		// Names are stored lower case and input's first word is lowered before comparison, so
		// commands match case-insensitively.
		command.name = name.ToLower();
		command.helpformatstring = helpformatstring;
		command.helptext = helptext;
		command.callback = callback;

		m_commands.Add(command);
	}

	/** find commands that partially match the users input */
	private void FindMatches(string input)
	{
		string[] split = input.Split(' ');
		// Once arguments follow the first word, only an exact name matches; before that any
		// command starting with the typed text is a candidate.
		bool hasargs = split.Length > 1;
		m_matches.Clear();

		if(input.Length > 0)
		{
			input = split[0].ToLower();

			foreach(Command command in m_commands)
			{
				if(hasargs)
				{
					if(command.name == input)
						m_matches.Add(command);
				}
				else
				{
					if(command.name.StartsWith(input))
						m_matches.Add(command);
				}
			}
		}
	}

	/** get the currently matching command, used for tab completion */
	private Command GetMatch(int index)
	{
		index = index >= 0 ? index : 0;

		if(m_matches.Count > 0)
		{
			index = index % m_matches.Count;
			return m_matches[index];
		}

		return new Command();
	}

	/** run the currently entered command */
	private void ExecuteNextCommand()
	{
		// Every entry is recorded in history, including unknown commands, which are echoed in red.
		m_commandHistory.Add(m_currentCommand);
		string[] temp = m_currentCommand.Split(' ');
		string color = "FF0000";
		
		foreach(Command command in m_commands)
		{
			// Every registered command with this name runs, so duplicate registrations all fire.
			if(command.name.Equals(temp[0].ToLower()))
			{
				command.callback(this, temp);
				color = "FFFFFF";
			}
		}

		AddString(m_currentCommand, color);
		m_currentCommand = string.Empty;

		Refresh();
	}

	/** execute a command (no need to execute it afterwards) */
	public void ExecuteCommand(string command)
	{
		m_currentCommand = command;
		ExecuteNextCommand();
	}

	/** run a command without recording or echoing it */
	public void DebugBridgeCommandExecute(string command)
	{
		string[] temp = command.Split(' ');

		foreach(Command cmd in m_commands)
		{
			if(cmd.name == temp[0].ToLower())
				cmd.callback(this, temp);
		}
	}

	public bool IsOpen ()
	{
		return m_enabled;
	}

	public void ReissueLastCommand()
	{
		// Searches backwards for the latest entry that is not ".", skipping the reissue command
		// itself.
		for(int i = m_commandHistory.Count-1; i >= 0; i--)
		{
			m_currentCommand = m_commandHistory[i];
			if(!m_currentCommand.Equals("."))
			{
				ExecuteNextCommand();
				break;
			}
		}
	}
}
