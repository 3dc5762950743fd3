/*
 * Runs a CEncryption round trip on one fixed sentence and prints the original, the encrypted text
 * and the decrypted result. It then builds a salted hash for one password and tests that hash
 * against the same password and against a different one.
 */
using System;

namespace ZALVERO.FormsEncryption.Example
{
    /// <summary>
    /// Encrypts and decrypts a text with CEncryption (through SynergyCrypt.exe), then hashes a password and tests it.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            CEncryption encryption = new CEncryption();
            string text = "Sensor readings for ward 4";

            string encrypted = encryption.Encrypt(text);
            Console.WriteLine("Text:      " + text);
            Console.WriteLine("Encrypted: " + encrypted);
            Console.WriteLine("Decrypted: " + encryption.DecryptString(encrypted));

            string hash = encryption.MD5PswSaltedHasher("s3cret");
            Console.WriteLine("Password hash of \"s3cret\": " + hash);
            // The stored hash is passed back with each candidate, so the right password and a
            // wrong one are checked against the same hash.
            Console.WriteLine("Test \"s3cret\": " + encryption.SynergyPswdTest("s3cret", hash));
            Console.WriteLine("Test \"guess\":  " + encryption.SynergyPswdTest("guess", hash));
        }
    }
}
