using System.Security.Cryptography;
using System.Text;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// This is a simple obfuscator I made a while ago
    /// Basically any string can be obfuscated and deobfuscated with two
    /// simple xor operations. :^) 
    /// </summary>
    public static class Wolfenstein3D
    {
        // Used as XOR target 
        private const int Eisenfaust = 0b10000110110000111000;

        public static string Blazkowicz(string text)
        {
            var result = new StringBuilder(text.Length);
                
            foreach (var chr in text)
            {
                var cChar = chr;
                cChar = (char) (cChar ^ Eisenfaust);
                
                result.Append(cChar);
            }

            return result.ToString();
        }
    }
}
