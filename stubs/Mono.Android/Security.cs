// Stand-in for java.security and javax.crypto of Xamarin.Android, handing on to
// System.Security.Cryptography (AES/CBC/PKCS5, PBKDF2WithHmacSHA1, SecureRandom, RSA X.509 keys).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Java.Security
{
    public interface IKey { byte[] GetEncoded(); }
    public interface IPublicKey : IKey { }

    public class SecureRandom : Java.Lang.Object
    {
        public void NextBytes(byte[] bytes) => RandomNumberGenerator.Fill(bytes);
    }

    public class Provider : Java.Lang.Object
    {
        public string Name { get; internal set; }
        public string Info { get; internal set; }
        public double Version { get; internal set; }
        public ICollection<Service> Services { get; internal set; }

        public class Service : Java.Lang.Object
        {
            public string Type { get; internal set; }
            public string Algorithm { get; internal set; }
            public string ClassName { get; internal set; }
        }
    }

    public static class Security
    {
        public static Provider[] GetProviders()
        {
            var services = new List<Provider.Service>();
            foreach (var (type, alg) in new[] { ("Cipher", "AES/CBC/PKCS5Padding"), ("KeyGenerator", "AES"),
                     ("SecretKeyFactory", "PBKDF2WithHmacSHA1"), ("KeyFactory", "RSA"), ("SecureRandom", "SHA1PRNG") })
                services.Add(new Provider.Service { Type = type, Algorithm = alg, ClassName = "System.Security.Cryptography" });
            // Always the same single provider with five services, while a device lists several
            // installed providers.
            return new[] { new Provider { Name = "BC", Info = ".NET cryptography", Version = 1.0, Services = services } };
        }
    }

    public class GeneralSecurityException : Java.Lang.Throwable
    {
        public GeneralSecurityException(string message, Exception cause = null) : base(message, cause) { }
    }
    public class NoSuchAlgorithmException : GeneralSecurityException { public NoSuchAlgorithmException(string m) : base(m) { } }
    public class InvalidKeyException : GeneralSecurityException { public InvalidKeyException(string m, Exception c = null) : base(m, c) { } }
    public class InvalidAlgorithmParameterException : GeneralSecurityException { public InvalidAlgorithmParameterException(string m) : base(m) { } }

    public class KeyFactory : Java.Lang.Object
    {
        /// <summary>
        /// The provider argument is ignored, whereas Java throws NoSuchProviderException when the
        /// named provider is not installed.
        /// </summary>
        public static KeyFactory GetInstance(string algorithm, string provider) =>
            algorithm == "RSA" ? new KeyFactory() : throw new NoSuchAlgorithmException(algorithm);

        public IPublicKey GeneratePublic(Spec.IKeySpec keySpec)
        {
            var encoded = ((Spec.X509EncodedKeySpec)keySpec).GetEncoded();
            try
            {
                using var rsa = RSA.Create();
                rsa.ImportSubjectPublicKeyInfo(encoded, out _);
                return new Interfaces.RSAPublicKey(encoded, rsa.ExportParameters(false));
            }
            catch (CryptographicException e)
            {
                throw new Spec.InvalidKeySpecException(e.Message);
            }
        }
    }

    /// <summary>The phone's key store holds no keys.</summary>
    public class KeyStore : Java.Lang.Object
    {
        public interface IEntry { }
        public static KeyStore GetInstance(string type) => new KeyStore();
        public void Load(KeyStore.ILoadStoreParameter param) { }
        /// <summary>
        /// Always null, and Load does nothing, whereas the Android key store returns the entry
        /// stored under the alias.
        /// </summary>
        public IEntry GetEntry(string alias, KeyStore.IProtectionParameter protParam) => null;
        public interface ILoadStoreParameter { }
        public interface IProtectionParameter { }

        public sealed class PrivateKeyEntry : Java.Lang.Object, IEntry
        {
            public Cert.Certificate Certificate { get; internal set; }
        }
    }
}

namespace Java.Security.Cert
{
    public class Certificate : Java.Lang.Object
    {
        public IPublicKey PublicKey { get; internal set; }
    }
}

namespace Java.Security.Interfaces
{
    public class RSAPublicKey : Java.Lang.Object, IPublicKey
    {
        readonly byte[] encoded;
        internal RSAPublicKey(byte[] encoded, RSAParameters parameters) { this.encoded = encoded; Parameters = parameters; }
        internal RSAParameters Parameters { get; }
        public byte[] GetEncoded() => encoded;
    }
}

namespace Java.Security.Spec
{
    public interface IKeySpec { }

    public class X509EncodedKeySpec : Java.Lang.Object, IKeySpec
    {
        readonly byte[] encoded;
        public X509EncodedKeySpec(byte[] encodedKey) { encoded = encodedKey; }
        public byte[] GetEncoded() => encoded;
    }

    public class InvalidKeySpecException : GeneralSecurityException { public InvalidKeySpecException(string m) : base(m) { } }
}

namespace Javax.Crypto
{
    using Java.Security;
    using Javax.Crypto.Spec;

    public interface ISecretKey : IKey { }

    /// <summary>A secret key made from its raw bytes.</summary>
    public class SecretKey : Java.Lang.Object, ISecretKey
    {
        readonly byte[] key;
        public SecretKey(byte[] key, string algorithm) { this.key = key; Algorithm = algorithm; }
        public string Algorithm { get; }
        public byte[] GetEncoded() => (byte[])key.Clone();
    }

    public class KeyGenerator : Java.Lang.Object
    {
        int bits = 128;
        public static KeyGenerator GetInstance(string algorithm) =>
            algorithm == "AES" ? new KeyGenerator() : throw new NoSuchAlgorithmException(algorithm);
        /// <summary>
        /// Any size is accepted here; Java's AES KeyGenerator rejects sizes other than 128, 192 and
        /// 256 bits.
        /// </summary>
        public void Init(int keySize) { bits = keySize; }
        public ISecretKey GenerateKey() => new SecretKeySpec(RandomNumberGenerator.GetBytes(bits / 8), "AES");
    }

    public enum CipherMode { EncryptMode = 1, DecryptMode = 2 }

    public class Cipher : Java.Lang.Object
    {
        CipherMode mode;
        byte[] key, iv;

        public static Cipher GetInstance(string transformation) =>
            transformation == "AES/CBC/PKCS5Padding" ? new Cipher() : throw new NoSuchAlgorithmException(transformation);

        public int BlockSize => 16;

        public void Init(CipherMode opmode, IKey key, Java.Security.Spec.IAlgorithmParameterSpec @params)
        {
            var raw = key.GetEncoded();
            if (raw.Length != 16 && raw.Length != 24 && raw.Length != 32)
                throw new InvalidKeyException("Invalid AES key length: " + raw.Length);
            mode = opmode;
            this.key = raw;
            // The parameters must be an IvParameterSpec; Java's Cipher also accepts null when
            // encrypting and then makes a random IV, and it rejects an IV that is not 16 bytes at
            // Init.
            iv = ((IvParameterSpec)@params).GetIV();
        }

        public byte[] GetIV() => iv;

        public byte[] DoFinal(byte[] input)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            try
            {
                return mode == CipherMode.EncryptMode
                    ? aes.EncryptCbc(input, iv, PaddingMode.PKCS7)
                    : aes.DecryptCbc(input, iv, PaddingMode.PKCS7);
            }
            catch (CryptographicException e)
            {
                if (input.Length % 16 != 0)
                    throw new IllegalBlockSizeException(e.Message);
                throw new BadPaddingException(e.Message);
            }
        }
    }

    public class SecretKeyFactory : Java.Lang.Object
    {
        public static SecretKeyFactory GetInstance(string algorithm) =>
            algorithm == "PBKDF2WithHmacSHA1" ? new SecretKeyFactory() : throw new NoSuchAlgorithmException(algorithm);

        public ISecretKey GenerateSecret(Java.Security.Spec.IKeySpec keySpec)
        {
            var spec = (PBEKeySpec)keySpec;
            var bytes = Rfc2898DeriveBytes.Pbkdf2(System.Text.Encoding.UTF8.GetBytes(spec.Password), spec.Salt,
                spec.IterationCount, HashAlgorithmName.SHA1, spec.KeyLength / 8);
            return new SecretKey(bytes, "PBKDF2WithHmacSHA1");
        }
    }

    public class NoSuchPaddingException : GeneralSecurityException { public NoSuchPaddingException(string m) : base(m) { } }
    public class IllegalBlockSizeException : GeneralSecurityException { public IllegalBlockSizeException(string m) : base(m) { } }
    public class BadPaddingException : GeneralSecurityException { public BadPaddingException(string m) : base(m) { } }
}

namespace Java.Security.Spec
{
    public interface IAlgorithmParameterSpec { }
}

namespace Javax.Crypto.Spec
{
    public class IvParameterSpec : Java.Lang.Object, Java.Security.Spec.IAlgorithmParameterSpec
    {
        readonly byte[] iv;
        public IvParameterSpec(byte[] iv) { this.iv = (byte[])iv.Clone(); }
        public byte[] GetIV() => (byte[])iv.Clone();
    }

    public class PBEKeySpec : Java.Lang.Object, Java.Security.Spec.IKeySpec
    {
        public PBEKeySpec(char[] password, byte[] salt, int iterationCount, int keyLength)
        {
            // Password and salt are kept by reference, whereas Java's PBEKeySpec copies both
            // arrays.
            Password = password; Salt = salt; IterationCount = iterationCount; KeyLength = keyLength;
        }
        internal char[] Password { get; }
        internal byte[] Salt { get; }
        internal int IterationCount { get; }
        internal int KeyLength { get; }
    }

    public class SecretKeySpec : SecretKey, Java.Security.Spec.IKeySpec
    {
        public SecretKeySpec(byte[] key, string algorithm) : base(key, algorithm) { }
    }
}
