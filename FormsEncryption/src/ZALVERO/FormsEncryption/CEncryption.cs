using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

using Microsoft.Win32;

using System.IO;
using System.Security;

namespace ZALVERO.FormsEncryption
{
/// <summary>
/// CEncryption contains functions that interface with SynergyCrypt.exe.  These routines encrypt/decrypt strings and build the MD5 password hash.
/// <para>
///  CEncryption 包含与 SynergyCrypt.exe 交互的功能。 这些例程加密/解密字符串并构建 MD5 密码散列。
/// </para>
/// </summary>
public class CEncryption
{

	/// <summary>
	/// Static, so the security-error message box appears at most once per process, whichever
	/// instance hits it first.
	/// </summary>
	private static bool mbMessageBoxShown = false;
	/// <summary>
	/// Static lock, so Encrypt and DecryptString calls on every instance run one at a time.
	/// </summary>
	static private object mobjLock = new object();

	private string StrOutput;
	/// <summary>
	/// ReasyncFinalString
	/// </summary>
	/// <param name="objSendingProcess"></param>
	/// <param name="outLine"></param>
	private void ReasyncFinalString(object objSendingProcess, DataReceivedEventArgs outLine)
	{
		// A null line marks the end of the output stream; skipping it keeps the last real line.
		if (outLine.Data == null)
		{
			return;
		}
		// Only the last output line is kept, because each line overwrites the one before.
		StrOutput = outLine.Data;
	} //End Sub

	/// <summary>
	/// Encrypt
	/// </summary>
	/// <param name="sText"></param>
	/// <returns></returns>
	public string Encrypt(string sText)
	{
		lock (mobjLock)
		{
			// Reset so that a run with no output returns null rather than the previous result.
			StrOutput = null;
			using (Process process = new Process())
			{
				// A quote in the text is escaped, so that it stays part of the one argument.
				process.StartInfo.Arguments = "\"" + "SynergyCrypt encrypt " + "\"" + sText.Replace("\"", "\\\"") + "\"" + "\"";
				try
				{
					process.StartInfo.WorkingDirectory = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + @"SOFTWARE\" + @"Intelligent Medical Corporation\" + @"Tallac\", @"Synergy.HomeDir", Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
					// An empty registry value also falls back to the entry assembly's folder.
					if (process.StartInfo.WorkingDirectory == string.Empty)
					{
						process.StartInfo.WorkingDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
					}
					process.StartInfo.FileName = process.StartInfo.WorkingDirectory + @"\" + "SynergyCrypt.exe";
				}
				catch (SecurityException ex)
				{
					process.StartInfo.WorkingDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

					if (!mbMessageBoxShown)
					{
						MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						mbMessageBoxShown = true;
					}
				}

				// Set again here so that the file name also follows the fallback folder when
				// reading the registry threw.
				process.StartInfo.FileName = process.StartInfo.WorkingDirectory + @"\" + "SynergyCrypt.exe";

				// Shell execution must be off for the output streams to be redirected.
				process.StartInfo.UseShellExecute = false;
				process.StartInfo.RedirectStandardOutput = true;
				process.StartInfo.RedirectStandardError = true;
				process.StartInfo.CreateNoWindow = true;
				process.OutputDataReceived += new DataReceivedEventHandler(ReasyncFinalString);

				process.Start();
				process.BeginOutputReadLine();
				// Standard error is drained as well, although it is discarded, so that a full
				// error pipe cannot stall the tool.
				process.BeginErrorReadLine();
				if (!process.WaitForExit(9000))
				{
					// SynergyCrypt did not finish in time: it is stopped, so that its exit code can be read.
					process.Kill();
				}
				// A timed wait does not wait for the redirected output: without this, the last line may not be read yet.
				process.WaitForExit();
				int exitCode = process.ExitCode;
				if (exitCode != 0)
				{
					// The message is only shown; whatever output was read is still returned.
					MessageBox.Show("Error during encryption: " + exitCode.ToString(CultureInfo.InvariantCulture), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}

			return StrOutput;
		} //End SyncLock
	} //End Sub

	private string StrOutputD;
	/// <summary>
	/// ReasyncFinalStringD
	/// </summary>
	/// <param name="objSendingProcess"></param>
	/// <param name="outLine"></param>
	private void ReasyncFinalStringD(object objSendingProcess, DataReceivedEventArgs outLine)
	{
		if (outLine.Data == null)
		{
			return;
		}
		StrOutputD = outLine.Data;
	} //End Sub

	/// <summary>
	/// DecryptString
	/// </summary>
	/// <param name="sHash"></param>
	/// <returns></returns>
	public string DecryptString(string sHash)
	{
		lock (mobjLock)
		{
			StrOutputD = null;
			try
			{
				using (Process process = new Process())
				{
					process.StartInfo.Arguments = "\"" + "SynergyCrypt decrypt " + "\"" + sHash;
					try
					{
						process.StartInfo.WorkingDirectory = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + @"SOFTWARE\" + @"Intelligent Medical Corporation\" + @"Tallac\", @"Synergy.HomeDir", Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
						if (process.StartInfo.WorkingDirectory == string.Empty)
						{
							process.StartInfo.WorkingDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
						}
					}
					catch (SecurityException ex)
					{
						process.StartInfo.WorkingDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

						if (!mbMessageBoxShown)
						{
							MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							mbMessageBoxShown = true;
						}
					}

					process.StartInfo.FileName = process.StartInfo.WorkingDirectory + @"\" + "SynergyCrypt.exe";
					process.StartInfo.UseShellExecute = false;
					process.StartInfo.RedirectStandardOutput = true;
					process.StartInfo.RedirectStandardError = true;
					process.StartInfo.CreateNoWindow = true;
					process.OutputDataReceived += new DataReceivedEventHandler(ReasyncFinalStringD);
					process.Start();
					process.BeginOutputReadLine();
					process.BeginErrorReadLine();
					// There is no time limit here, unlike Encrypt.
					process.WaitForExit();
					int exitCode = process.ExitCode;
					if (exitCode != 0)
					{
						MessageBox.Show("Error during encryption: " + exitCode.ToString(CultureInfo.InvariantCulture), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						// A nonzero exit code returns an empty string, even if output was read.
						return string.Empty;
					}
					return StrOutputD;
				}
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
				MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return string.Empty;
			}
		} //End SyncLock
	} //End Sub
      
	/// <summary>
	/// MD5PswSaltedHasher
	/// </summary>
	/// <param name="input"></param>
	/// <returns></returns>
	public string MD5PswSaltedHasher(string input)
	{
		using (MD5 md5 = MD5.Create())
		{
			// The result is always 32 lowercase hex characters: 16 hash bytes, two characters
			// each.
			byte[] bytes = Encoding.UTF8.GetBytes(input + "FNzUGBxz");
			byte[] hash = md5.ComputeHash(bytes);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				stringBuilder.Append(hash[i].ToString("x2"));
			}
			return stringBuilder.ToString();
		}
	} //End Sub

	/// <summary>
	/// SynergyPswdTest
	/// </summary>
	/// <param name="sCheckText"></param>
	/// <param name="sEncryptedPswd"></param>
	/// <returns></returns>
	public bool SynergyPswdTest(string sCheckText, string sEncryptedPswd)
	{
		// Null and empty count alike, and two empty values match.
		if (string.IsNullOrEmpty(sCheckText) && string.IsNullOrEmpty(sEncryptedPswd))
		{
			return true;
		}
		if (string.IsNullOrEmpty(sCheckText) || string.IsNullOrEmpty(sEncryptedPswd))
		{
			return false;
		}
		MD5 md5 = MD5.Create();
		try
		{
			// The suffix and encoding must match MD5PswSaltedHasher, or stored hashes stop
			// matching.
			byte[] bytes = Encoding.UTF8.GetBytes(sCheckText + "FNzUGBxz");
			byte[] hash = md5.ComputeHash(bytes);


			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				stringBuilder.Append(hash[i].ToString("x2"));
			}

			// The comparison is case-sensitive, so the stored hash must be lowercase hex.
			return sEncryptedPswd == stringBuilder.ToString();
		}
		finally
		{
			if (md5 != null)
			{
				md5.Dispose();
			}
		}
	} //End Sub

}
}
