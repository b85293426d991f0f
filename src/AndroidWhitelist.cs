/*
 * Gates the app on a beta key that the server confirms. GetKey either reads a key saved in a file
 * under persistentDataPath and starts the server check, or opens the on-screen keyboard. The
 * caller then polls IsWhiteListCheckWaitingOnInput until it returns false and IsWaitingForServer
 * until the reply arrives, after which CheckIfWhitelisted gives the result. A key the server
 * accepts is saved for the next launch, and a rejected one deletes the file.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class AndroidWhitelist
{
	readonly string KEYFILE;
	TouchScreenKeyboard m_input;
	string m_key;
	string m_keyHash;
	int m_numberToHash;
	bool m_whitelisted;
	bool m_waitingOnServer;

	public static AndroidWhitelist checker;

	public AndroidWhitelist()
	{
		KEYFILE = Application.persistentDataPath + "/sncbeta.key";
		m_key = string.Empty;
		m_keyHash = string.Empty;
	}

	public static void InitWhitelistCheck()
	{
		checker = new AndroidWhitelist();
	}

	public bool IsWhiteListCheckWaitingOnInput()
	{
		bool waiting = true;

		if(m_waitingOnServer)
		{
			return waiting;
		}
		
		//Looking for no keypress to initiated check
		if(m_key != string.Empty)
		{
			//We have our key
			return false;
		}

		//Looking for keyboard to be retired
		if(m_input != null)
		{
			// A cancelled keyboard is treated like a finished one, so its text, possibly empty, is
			// still checked.
			if(m_input.done || m_input.wasCanceled)
			{
				m_key = m_input.text;
				GenerateKeyPair();
				waiting = false;
				IssueServerCheck();
			}
		}

		return waiting;
	}

	public bool CheckIfWhitelisted()
	{
		return m_whitelisted;
	}

	public bool IsWaitingForServer()
	{
		return m_waitingOnServer;
	}

	public void GetKey(bool retryEntry)
	{
		//Check if whitelisted
		if(File.Exists(KEYFILE))
		{
			StreamReader sr = new StreamReader(KEYFILE);
			sr.BaseStream.Position = 0;
			
			m_key = sr.ReadLine();
			
			sr.Close();

			GenerateKeyPair();

			IssueServerCheck();			
		}
		//Prompt for whitelist secret
		else
		{
			DBG.Log("Opening keyboard");
			string keyboardLabel = (retryEntry) ? "Key Invalid! Please enter valid beta key" : "Please enter beta key";
			m_input = TouchScreenKeyboard.Open(keyboardLabel, TouchScreenKeyboardType.Default, false);
		}
	}

	/// <summary>
	/// A key equal to this literal is marked whitelisted at once, with no server call and no key
	/// file written.
	/// </summary>
	void IssueServerCheck()
	{
		//Backdoor/hack for testing
		if(m_key.Equals("BETA_BACKDOOR_KEY_PLACEHOLDER"))
		{
			m_whitelisted = true;
			return;
		}

		//No backdoors!
		m_waitingOnServer = true;

		Main.GetInstance().GetServer().CheckBetaKey(m_numberToHash, m_keyHash, BetaKeyCallabck);
	}

	void GenerateKeyPair()
	{
		byte[] randomBytes = new byte[4];
		using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
		{
			rng.GetBytes(randomBytes);
		}
		// The random uint is reduced to 0–999999; for example 4000123456 gives 123456, and the
		// hashed text is the key followed by "123456".
		m_numberToHash = (int)(System.BitConverter.ToUInt32(randomBytes, 0) % 1000000);
		string value = m_key + m_numberToHash.ToString();
		
		SHA1 sha1 = SHA1.Create();
		byte[] hashedBytes = sha1.ComputeHash(Encoding.UTF8.GetBytes(value));
		
		StringBuilder sb = new StringBuilder();
		// Each byte is written as uppercase hex with no zero padding, so 0x0A gives "A" and 0xFF
		// gives "FF".
		foreach(byte b in hashedBytes)
			sb.AppendFormat("{0:X}", b);
		
		m_keyHash = sb.ToString();
	}

	void BetaKeyCallabck(bool valid)
	{
		m_waitingOnServer = false;
		m_whitelisted = valid;

		if(m_whitelisted)
		{
			WriteKeyFile();
		}

		if(!m_whitelisted && File.Exists(KEYFILE))
		{
			RemoveKeyFile();
		}
	}

	void WriteKeyFile()
	{
		StreamWriter sw = new StreamWriter (KEYFILE); 
		sw.WriteLine(m_key);
		sw.Close();
	}

	void RemoveKeyFile()
	{
		if(File.Exists(KEYFILE))
		{
			File.Delete(KEYFILE);
		}
	}
}
