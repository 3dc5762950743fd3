// Stand-in for SynergyCrypt.exe, the external encryption tool that ZALVERO.FormsEncryption.CEncryption runs.
// It encrypts with AES under a key of its own (Base64 output) and decrypts that output back, printing the result
// as its last line; input it cannot decrypt gives a message on stderr and exit code 1. For tests of a slow tool,
// SYNERGYCRYPT_DELAY holds the milliseconds it waits before it starts.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace SynergyCrypt
{
    internal static class Program
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("SynergyCrypt-stand-in-key-256bit");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("SynergyCrypt--IV");

        // CEncryption passes one quoted string, "SynergyCrypt encrypt <text>" or "SynergyCrypt decrypt <hash>";
        // a text with spaces arrives split into several arguments, so they are joined back with spaces.
        private static int Main(string[] args)
        {
            int delay;
            if (int.TryParse(Environment.GetEnvironmentVariable("SYNERGYCRYPT_DELAY"), out delay))
            {
                Thread.Sleep(delay);
            }
            string[] words = string.Join(" ", args).Split(new[] { ' ' }, 3);
            string verb = words.Length > 1 ? words[1] : string.Empty;
            string text = words.Length > 2 ? words[2] : string.Empty;
            try
            {
                if (verb == "encrypt")
                {
                    Console.WriteLine(Encrypt(text));
                    return 0;
                }
                if (verb == "decrypt")
                {
                    Console.WriteLine(Decrypt(text));
                    return 0;
                }
                Console.Error.WriteLine("usage: SynergyCrypt encrypt <text> | SynergyCrypt decrypt <hash>");
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("cannot decrypt: " + ex.Message);
            }
            return 1;
        }

        private static string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, IV))
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        private static string Decrypt(string hash)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, IV))
            {
                byte[] cipher = Convert.FromBase64String(hash);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
