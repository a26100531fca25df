/*
 * Derives an AES key and IV in Awake from inspector-set password and salt pairs using
 * Rfc2898DeriveBytes (PBKDF2). It then turns strings into encrypted bytes and back for the save
 * files, and offers an HMAC-SHA1 keyed with the same key. DatabaseService picks up the scene
 * instance through Instance and passes it to SaveHelper.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Gravity.Chicken
{
	public class EncryptionService : MonoBehaviour {

        /// <summary>
        /// Private and never changed here, so encoding and decoding always go through AES.
        /// </summary>
        private bool useEncryption = true;
		public string password;
		public string passwordSalt;
		public string ivPassword;
		public string ivSalt;
		public string uidSalt;

		/// <summary>
		/// Byte counts requested from the derivation. They must be lengths AES accepts (a 16, 24 or
		/// 32 byte key and a 16 byte IV), or assigning Key or IV throws.
		/// </summary>
		public int keySize;
		public int ivSize;

		private SymmetricAlgorithm codec;
		private KeyedHashAlgorithm hmac;
        private static EncryptionService instance;

		public SymmetricAlgorithm Codec {
			get { return codec; }
		}

		public KeyedHashAlgorithm Hmac {
			get { return hmac; }
		}

        public static EncryptionService Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(EncryptionService)) as EncryptionService;

                    if (!instance)
                        Debug.Log("Can not find EncryptionService instance");
                }

                return instance;
            }
        }

        private void OnDisable()
        {
            instance = null;
        }


        /// <summary>
        /// Rfc2898DeriveBytes throws if a salt encodes to fewer than 8 bytes, so each salt string
        /// must be at least that long in UTF-8.
        /// </summary>
        void Awake () {
            instance = this;
            var passwordSaltBuffer = System.Text.Encoding.UTF8.GetBytes(this.passwordSalt);
            var passwordBuffer = new Rfc2898DeriveBytes(this.password, passwordSaltBuffer);
            var key = passwordBuffer.GetBytes(this.keySize);

            var ivSaltBuffer = System.Text.Encoding.UTF8.GetBytes(this.ivSalt);
            var ivPasswordBuffer = new Rfc2898DeriveBytes(this.ivPassword, ivSaltBuffer);
            var iv = ivPasswordBuffer.GetBytes(this.ivSize);


            Init(key, iv);
			
		}

		private void Init(byte[] key, byte[] iv)
		{
			this.codec = new AesManaged();
			this.codec.Key = key;
			this.codec.IV = iv;

			// The HMAC reuses the AES key rather than deriving a separate one.
			this.hmac = new HMACSHA1(key);
		}

		public byte[] EncodeString(string content) {
			byte[] result = null;
			if (useEncryption) {
				result = EncryptString (content, this.codec);
			} else {
				result = Encoding.UTF8.GetBytes (content);
			}

			return result;
		}


		public string DecodeString(byte[] data) {
			string result = null;

			if (useEncryption) {

				result = DecryptString (data, this.codec);

			} else {
				result = Encoding.UTF8.GetString (data);
			}

			return result;
		}

		public byte[] GetHmac(byte[] data) {
			var result = this.hmac.ComputeHash (data);

			return result;
		}

		/// <summary>
		/// Reads all of the decrypted bytes as text. Data encrypted under a different key or IV
		/// normally fails with a CryptographicException instead of returning text.
		/// </summary>
		public static string DecryptString(byte[] data, SymmetricAlgorithm codec)
		{
			string str = null;

			using (var ms = new MemoryStream(data))
			{
				using (var decryptor = codec.CreateDecryptor(codec.Key, codec.IV))
				{
					using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
					{
						using (var sr = new StreamReader(cs))
						{
							str = sr.ReadToEnd();

						}
					}
				}
			}

			return str;
		}

		/// <summary>
		/// ToArray is read only after the StreamWriter is disposed. Disposing it closes the
		/// CryptoStream, which writes the final padded block; reading earlier would leave that
		/// block out.
		/// </summary>
		public static byte[] EncryptString(string content, SymmetricAlgorithm codec)
		{

			byte[] result = null;

			using (var ms = new MemoryStream())
			{
				using (var encryptor = codec.CreateEncryptor(codec.Key, codec.IV))
				{
					using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
					{
						using (var sr = new StreamWriter(cs))
						{
							sr.Write(content);
						}

						result = ms.ToArray();
					}
				}
			}

			return result;
		}
	}
}
