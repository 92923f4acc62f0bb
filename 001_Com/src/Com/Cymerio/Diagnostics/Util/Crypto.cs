/*
 * Provides static helpers for AES-CBC encryption with a given key or with a password, plus RSA
 * public-key loading and PKCS#1 block padding. Encrypted strings are Base64 fields joined by ']':
 * key-based output is iv]ciphertext and password-based output is salt]iv]ciphertext. The matching
 * decrypt methods split on that delimiter and check the field count. Password methods derive a
 * 256-bit AES key with PBKDF2 from the stored salt. Checked Java security exceptions are rethrown
 * wrapped in RuntimeException.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.Util;

using Java.Security;
using Java.Security.Interfaces;
using Java.Security.Spec;

using Javax.Crypto;
using Javax.Crypto.Spec;

using Java.Util;
using Java.IO;

using Java.Lang;
namespace Com.Cymerio.Diagnostics.Util
{
	public static class Crypto
	{

		private static readonly string TAG = "Crypto";

        /// <summary>
        /// ']' is not a Base64 character, so splitting yields exactly one field per Base64 part.
        /// </summary>
        private static string DELIMITER = "]";
		private static readonly string CIPHER_ALGORITHM = "AES/CBC/PKCS5Padding";
		/// <summary>
		/// Given in bits; it also sets the password salt length to 256 / 8 = 32 bytes.
		/// </summary>
		private static int KEY_LENGTH = 256;

		/// <summary>
		/// One shared generator supplies all IVs and salts.
		/// </summary>
		private static Java.Security.SecureRandom random = new Java.Security.SecureRandom();
		/// <summary>
		/// Logs each security provider and then its services, sorted as text. A null filter lists
		/// all services; otherwise only those whose algorithm name contains the filter, ignoring
		/// case.
		/// </summary>
		public static void listAlgorithms(string algFilter)
		{
			Java.Security.Provider[] providers = Java.Security.Security.GetProviders();
			foreach (Java.Security.Provider p in providers)
			{
				string label = string.Format("{0}/{1}/{2:f}\n", p.Name, p.Info, p.Version);
				Android.Util.Log.Debug(TAG, label);

				var services = p.Services;
				List<string> entriesToSort = new List<string>();
				foreach (var s in services)
				{
					bool useIt = true;
					if (algFilter != null)
					{
						useIt = s.Algorithm.ToLower().Contains(algFilter.ToLower());
					}
					if (useIt)
					{
						string serviceDesc = string.Format("\t{0}/{1}/{2}", s.Type, s.Algorithm, s.ClassName);
						entriesToSort.Add(serviceDesc);
					}
				}
				Collections.Sort(entriesToSort);
				foreach (string entry in entriesToSort)
				{
					// Each entry already begins with a tab, so every line is logged indented
					// twice.
					Android.Util.Log.Debug(TAG, "\t" + entry);
				}
                Android.Util.Log.Debug(TAG,"");
			}
		}

		/// <summary>
		/// Returns a new random 256-bit AES key from KeyGenerator.
		/// </summary>
		public static ISecretKey generateAesKey()
		{
			try
			{
				KeyGenerator generator = KeyGenerator.GetInstance("AES");
				generator.Init(KEY_LENGTH);
				ISecretKey key = generator.GenerateKey();
				return key;
			}
			catch (NoSuchAlgorithmException e)
			{
				throw new RuntimeException(e);
			}
		}

		/// <summary>
		/// Serves for both IVs and salts; the length is in bytes.
		/// </summary>
		public static byte[] generateIv(int length)
		{
			byte[] iv = new byte[length];
            random.NextBytes(iv); // fill with random bytes.
			return iv;
		}

		public static string encryptAesCbc(string plaintext, SecretKey key)
		{
			try
			{
				Cipher cipher = Cipher.GetInstance(CIPHER_ALGORITHM);
				// AES has a 16-byte block, so each call gets a new random 16-byte IV that is
				// stored in front of the ciphertext.
				var ivBytes = generateIv(cipher.BlockSize);

				Android.Util.Log.Debug(TAG, "IV: " + toHex(ivBytes));
				IvParameterSpec ivSpec = new IvParameterSpec(ivBytes);

				cipher.Init(Javax.Crypto.CipherMode.EncryptMode, key, ivSpec);

				Android.Util.Log.Debug(TAG, "Cipher IV: " + (cipher.GetIV() == null ? null : toHex(cipher.GetIV())));

				// The plaintext is encoded as UTF-8, and decryptAesCbc decodes with UTF-8 to
				// match.
				byte[] cipherBytes = cipher.DoFinal(Encoding.UTF8.GetBytes(plaintext));
				return string.Format("{0}{1}{2}", toBase64(ivBytes), DELIMITER, toBase64(cipherBytes));
			}
			catch (GeneralSecurityException e)
			{
				throw new RuntimeException(e);
			}
			catch (UnsupportedEncodingException e2)
			{
				throw new RuntimeException(e2);
			}
		}

		/// <summary>
		/// Writes two lowercase hex digits per byte; for example, bytes 0x0A and 0xFF give "0aff".
		/// </summary>
		public static string toHex(byte[] bytes)
		{
			System.Text.StringBuilder buff = new System.Text.StringBuilder();
			foreach (byte b in bytes)
			{
				buff.AppendFormat("{0:x2}", b);
			}
			return buff.ToString();
		}

		public static string toBase64(this byte[] bytes)
		{
			return Convert.ToBase64String(bytes);
		}

		public static byte[] fromBase64(string base64)
		{
            return Convert.FromBase64String(base64);
		}

		public static string decryptAesCbc(string ciphertext, SecretKey key)
		{
			try
			{
				// The input must split into exactly two fields, IV then ciphertext.
				// IllegalArgumentException is not a GeneralSecurityException, so it escapes the
				// handlers below unwrapped.
				string[] fields = ciphertext.Split(DELIMITER.ToCharArray());
				if (fields.Length != 2)
				{
					throw new IllegalArgumentException("Invalid encypted text format");
				}
				// Invalid Base64 in either field makes Convert.FromBase64String throw
				// FormatException, which also propagates unwrapped.
				byte[] ivBytes = fromBase64(fields[0]);
				byte[] cipherBytes = fromBase64(fields[1]);
				Cipher cipher = Cipher.GetInstance(CIPHER_ALGORITHM);
				IvParameterSpec ivSpec = new IvParameterSpec(ivBytes);
				cipher.Init(Javax.Crypto.CipherMode.DecryptMode, key, ivSpec);

				Android.Util.Log.Debug(TAG, "Cipher IV: " + toHex(cipher.GetIV()));
				// A wrong key or altered ciphertext normally fails the padding check here with
				// BadPaddingException, which is rethrown as RuntimeException.
				byte[] plaintextBytes = cipher.DoFinal(cipherBytes);
                string result = Encoding.UTF8.GetString(plaintextBytes);
				return result;
			}
			catch (GeneralSecurityException e)
			{
				throw new RuntimeException(e);
			}
			catch (UnsupportedEncodingException e2)
			{
				throw new RuntimeException(e2);
			}
		}

		/// <summary>
		/// Expects an X.509 SubjectPublicKeyInfo encoding and asks the Bouncy Castle provider "BC"
		/// for the RSA key factory.
		/// </summary>
		public static RSAPublicKey createPublicKey(byte[] pubKeyBytes)
		{
			X509EncodedKeySpec pkSpec = new X509EncodedKeySpec(pubKeyBytes);
            KeyFactory factory = KeyFactory.GetInstance("RSA", "BC");
			RSAPublicKey pub = (RSAPublicKey)factory.GeneratePublic(pkSpec);
			return pub;
		}
			/**
		 * From the RSA spec:
		 * EB = 00 || 01 || PS || 00 || D
		 * 
		 * where D is the encrypted bytes to pad
		 * and PS is a padding string of length {@link RSAPublicKey#size} - D.length - 3 
		 * consisting of the octet 0xFF
		 *
		 * @param bytes
		 * @param keySize
		 * @return The padded block
		 */
		public static byte[] padPkcs1(byte[] bytes, int keySize)
		{
			// keySize is in bits; the block holds at most keySize / 8 - 3 data bytes
			if (bytes.Length > keySize / 8 - 3)
			{
				throw new IllegalArgumentException("Data too long");
			}
			// bits to bytes
			byte[] retVal = new byte[keySize / 8];
			retVal[0] = 0x00;
			retVal[1] = 0x01;
			// Example with keySize 2048 and 32 data bytes: the block is 256 bytes, indices 2 to
			// 222 are 0xFF, index 223 is 0x00 and the data fills indices 224 to 255.
			for (int i = 2; i != retVal.Length - bytes.Length - 1; ++i)
			{
				retVal[i] = (byte)0xFF;
			}
			// The zero separator sits directly before the data, at block length minus data length
			// minus 1.
			retVal[retVal.Length - bytes.Length - 1] = 0x00;
			System.Array.Copy(bytes, 0, retVal, retVal.Length - bytes.Length, bytes.Length);
			return retVal;
		}

		public static RSAPublicKey loadPublicKey(string keyAlias)
		{
            KeyStore ks = KeyStore.GetInstance("AndroidKeyStore");
            // The Android key store must be loaded, here with null parameters, before its entries
            // can be read.
            ks.Load(null);

            var entry = ks.GetEntry(keyAlias, null);
            // The alias must name a private-key entry. Any other entry type fails the cast, and a
            // missing alias gives null, so reading Certificate throws.
            RSAPublicKey loadedPublicKey = (RSAPublicKey)((KeyStore.PrivateKeyEntry)entry).Certificate.PublicKey;

            return loadedPublicKey;
		}

		/// <summary>
		/// Each call makes a new random 32-byte salt and 16-byte IV, so the same text and password
		/// give different output every time.
		/// </summary>
		public static string encryptWithPassword(this string plaintext, string password)
		{
			int keyLength = KEY_LENGTH;
			int saltByteLength = keyLength / 8;

			byte[] salt = generateIv(saltByteLength);

			try
			{
				// The key is derived from this call's salt, and that salt is returned as the first
				// field so decryption can derive the same key.
				ISecretKey key = generateSecretKey(salt, password);

				Cipher cipher = Cipher.GetInstance(CIPHER_ALGORITHM);

				byte[] ivBytes = generateIv(cipher.BlockSize);

				Android.Util.Log.Debug(TAG, "IV: " + toHex(ivBytes));
				IvParameterSpec ivSpec = new IvParameterSpec(ivBytes);

				cipher.Init(Javax.Crypto.CipherMode.EncryptMode, key, ivSpec);

				Android.Util.Log.Debug(TAG, "Cipher IV: " + (cipher.GetIV() == null ? null : toHex(cipher.GetIV())));

				byte[] cipherBytes = cipher.DoFinal(Encoding.UTF8.GetBytes(plaintext));
				return string.Format("{0}{1}{2}{3}{4}", toBase64(salt), DELIMITER, toBase64(ivBytes), DELIMITER, toBase64(cipherBytes));
			}
			catch (NoSuchAlgorithmException e)
			{
				throw new RuntimeException(e);
			}
			catch (NoSuchPaddingException e2)
			{
				throw new RuntimeException(e2);
			}
			catch (InvalidKeyException e3)
			{
				throw new RuntimeException(e3);
			}
			catch (InvalidAlgorithmParameterException e4)
			{
				throw new RuntimeException(e4);
			}
			catch (IllegalBlockSizeException e5)
			{
				throw new RuntimeException(e5);
			}
			catch (BadPaddingException e6)
			{
				throw new RuntimeException(e6);
			}
			catch (UnsupportedEncodingException e7)
			{
				throw new RuntimeException(e7);
			}
		}

		public static string decryptUsingPassword(this string ciphertext, string password)
		{
			try
			{
				// Expects salt]iv]ciphertext and derives the key again from the stored salt. A
				// wrong password gives a different key and normally a padding failure in DoFinal.
				string[] fields = ciphertext.Split(DELIMITER.ToCharArray());
				if (fields.Length != 3)
				{
					throw new IllegalArgumentException("Invalid encypted text format");
				}
				byte[] salt = fromBase64(fields[0]);
				byte[] iv = fromBase64(fields[1]);
				byte[] cipherBytes = fromBase64(fields[2]);
				ISecretKey key = generateSecretKey(salt, password);

				Cipher cipher = Cipher.GetInstance(CIPHER_ALGORITHM);
				IvParameterSpec ivSpec = new IvParameterSpec(iv);
				cipher.Init(Javax.Crypto.CipherMode.DecryptMode, key, ivSpec);

				Android.Util.Log.Debug(TAG, "Cipher IV: " + toHex(cipher.GetIV()));
				byte[] plaintextBytes = cipher.DoFinal(cipherBytes);

				string plainText = Encoding.UTF8.GetString(plaintextBytes);
                return plainText;
			}
			catch (GeneralSecurityException e)
			{
                throw new RuntimeException(e);
			}
			catch (UnsupportedEncodingException e2)
			{
                throw new RuntimeException(e2);
			}
		}

		/*
		 * Derives an AES 256 key from a password and salt
		 */
		private static ISecretKey generateSecretKey(byte[] salt, string password)
		{
			// Strings encrypted earlier can be read only while these values match, because
			// decryption derives the key again with them.
			int iterationCount = 1000;
			int keyLength = KEY_LENGTH;
			PBEKeySpec keySpec = new PBEKeySpec(password.ToCharArray(), salt, iterationCount, keyLength);
			try
			{
				SecretKeyFactory keyFactory = SecretKeyFactory.GetInstance("PBKDF2WithHmacSHA1");
				// The PBKDF2 output bytes are rewrapped as an AES key so that the AES cipher
				// accepts them.
				byte[] keyBytes = keyFactory.GenerateSecret(keySpec).GetEncoded();
				SecretKeySpec key = new SecretKeySpec(keyBytes, "AES");
				return key;
			}
			catch (NoSuchAlgorithmException e)
			{
				throw new RuntimeException(e);
			}
			catch (InvalidKeySpecException e2)
			{
				throw new RuntimeException(e2);
			}
		}
	}
}
