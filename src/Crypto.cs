/*
 * Wraps a PolarCryptoLib crypto object to turn hex-encoded input into Base64 ciphertext and back,
 * using one passphrase given at construction. Each Encrypt or Decrypt call derives a fresh key
 * from that passphrase with the Rijndael, 256-bit, CBC and default-padding settings fixed by
 * InitCrypto. It then applies the mode and padding to the key, runs the operation and destroys the
 * key. Both methods share the stored settings and passphrase, so Encrypt's output is the input
 * Decrypt expects.
 */
using PolarCryptoLib;

namespace DORTELIO.Shared.Crypto
{
    public class Crypto
    {
        private PolarCryptoLib.CryptoClass m_pCrypto;
        private pcmCipherMode m_eCurrentCipherMode;
        private pcpPadding m_eCurrentPadding;
        private pclKeyLength m_eSymmetricKeyLength;
        private pcaAlgorithms m_eEncryptionAlgorithm;
        /// <summary>
        /// The passphrase that both methods pass to DeriveKey; only the constructors set it.
        /// </summary>
        string EncKey = string.Empty;

        public Crypto(string enckey)
        {
            EncKey = enckey;
            InitCrypto();
        }

        /// <summary>
        /// Creates a new instance of the Crypto class.
        /// </summary>
        /// <param name="enckey">Encryption key.</param>
        /// <param name="enableErrorReporting">Set to true to enable error reporting. Default is false.</param>
        public Crypto(string enckey, bool enableErrorReporting)
        {
            EncKey = enckey;
            InitCrypto();
            if(enableErrorReporting)
                m_pCrypto.AllowErrorReporting= true;
        }

        /// <summary>
        /// Must run before any Encrypt or Decrypt, since both read these fields.
        /// </summary>
        private void InitCrypto()
        {
            m_pCrypto = new CryptoClass();
            m_eCurrentCipherMode = pcmCipherMode.pcmCipherModeCBC;
            m_eCurrentPadding = pcpPadding.pcpPaddingDefault;
            m_eSymmetricKeyLength = pclKeyLength.pcl256;
            m_eEncryptionAlgorithm = pcaAlgorithms.pcaRijndael;
        }

        public string Encrypt(string plaintext)
        {
            CryptoKey pcryptoKey = m_pCrypto.DeriveKey(EncKey, m_eEncryptionAlgorithm, m_eSymmetricKeyLength);
            SetKeyProperty(pcryptoKey);
            PolarCryptoLib.CryptoDataClass pcryptoData = new PolarCryptoLib.CryptoDataClass();
            bool loaded = false;
            try
            {
                // The input is read as hex digits, not as plain characters; if reading throws,
                // loaded stays false.
                loaded = pcryptoData.FromString(plaintext, pcfEncodingFormat.pcfHex);
            }
            catch
            {
            }
            CryptoData pEncryptedData = pcryptoKey.Encrypt(pcryptoData, true);
            pcryptoKey.Destroy();
            // When the input could not be loaded, the encryption result is discarded and an empty
            // string is returned.
            if(loaded)
                return pEncryptedData.ToString(pcfEncodingFormat.pcfBase64);
            return string.Empty;
        }

        private void SetKeyProperty(CryptoKey pCryptoKey)
        {
            pCryptoKey.CipherMode = m_eCurrentCipherMode;
            pCryptoKey.Padding = m_eCurrentPadding;
        }

        public string Decrypt(string enctext)
        {
            CryptoKey pcryptoKey = m_pCrypto.DeriveKey(EncKey, m_eEncryptionAlgorithm, m_eSymmetricKeyLength);
            SetKeyProperty(pcryptoKey);
            PolarCryptoLib.CryptoDataClass pcryptoData = new PolarCryptoLib.CryptoDataClass();
            bool loaded = false;
            try
            {
                // Mirrors Encrypt by reading Base64, so a round trip ends back in hex.
                loaded = pcryptoData.FromString(enctext, pcfEncodingFormat.pcfBase64);
            }
            catch
            {
            }
            CryptoData pDecryptedData;
            try
            {
                pDecryptedData = pcryptoKey.Decrypt(pcryptoData, true);
            }
            finally
            {
                // The key is destroyed even when Decrypt throws.
                pcryptoKey.Destroy();
            }
            // As in Encrypt, input that failed to load yields an empty string.
            if (loaded)
                return pDecryptedData.ToString(pcfEncodingFormat.pcfHex);
            return string.Empty;
        }
    }
}
