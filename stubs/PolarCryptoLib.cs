// Stand-in for the PolarCryptoLib COM library, which these machines cannot have: only the members
// that src/Crypto.cs calls, the work handed to .NET's System.Security.Cryptography and Convert.
using System;
using System.Security.Cryptography;
using System.Text;

namespace PolarCryptoLib
{
    public enum pcmCipherMode { pcmCipherModeCBC = (int)System.Security.Cryptography.CipherMode.CBC }
    public enum pcpPadding { pcpPaddingDefault = (int)PaddingMode.PKCS7 }
    public enum pclKeyLength { pcl256 = 256 }
    public enum pcaAlgorithms { pcaRijndael }
    public enum pcfEncodingFormat { pcfHex, pcfBase64 }

    public class CryptoClass
    {
        public bool AllowErrorReporting { get; set; }

        // The key is the first keyLength bits of the passphrase's SHA-512 hash; Rijndael is AES here.
        public CryptoKey DeriveKey(string passphrase, pcaAlgorithms algorithm, pclKeyLength keyLength)
        {
            byte[] hash = SHA512.HashData(Encoding.UTF8.GetBytes(passphrase));
            return new CryptoKey(this, hash[..((int)keyLength / 8)]);
        }
    }

    public class CryptoKey
    {
        private readonly CryptoClass m_pOwner;
        private readonly byte[] m_abKey;

        internal CryptoKey(CryptoClass owner, byte[] key)
        {
            m_pOwner = owner;
            m_abKey = key;
        }

        public pcmCipherMode CipherMode { get; set; }
        public pcpPadding Padding { get; set; }

        // The data is always transformed whole, as its final part.
        public CryptoData Encrypt(CryptoData data, bool final)
        {
            return Transform(data, true);
        }

        public CryptoData Decrypt(CryptoData data, bool final)
        {
            return Transform(data, false);
        }

        public void Destroy()
        {
            CryptographicOperations.ZeroMemory(m_abKey);
        }

        // The IV is all zeros. A failure gives empty data, unless the owner allows error reporting.
        private CryptoData Transform(CryptoData data, bool encrypt)
        {
            CryptoData result = new CryptoData();
            try
            {
                using Aes aes = Aes.Create();
                aes.Key = m_abKey;
                aes.IV = new byte[aes.BlockSize / 8];
                aes.Mode = (System.Security.Cryptography.CipherMode)CipherMode;
                aes.Padding = (PaddingMode)Padding;
                using ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
                result.m_abData = transform.TransformFinalBlock(data.m_abData, 0, data.m_abData.Length);
            }
            catch (CryptographicException) when (!m_pOwner.AllowErrorReporting)
            {
            }
            return result;
        }
    }

    public class CryptoData
    {
        internal byte[] m_abData = Array.Empty<byte>();

        public string ToString(pcfEncodingFormat format)
        {
            return format == pcfEncodingFormat.pcfHex ? Convert.ToHexString(m_abData) : Convert.ToBase64String(m_abData);
        }
    }

    public class CryptoDataClass : CryptoData
    {
        // Throws a FormatException on text that is not in the format.
        public bool FromString(string text, pcfEncodingFormat format)
        {
            m_abData = format == pcfEncodingFormat.pcfHex ? Convert.FromHexString(text) : Convert.FromBase64String(text);
            return true;
        }
    }
}
