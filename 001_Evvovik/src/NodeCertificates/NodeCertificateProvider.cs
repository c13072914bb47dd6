/*
 * Supplies a node's own certificate, its trusted certificates and its identity bytes, choosing the
 * source by the DevelopmentMode option. In development mode each value comes from option strings
 * converted to bytes. Otherwise data is fetched by name through ByteEncoder.qx6Q3SpN8, and the
 * node certificate's password is first decrypted with a key derived by Rfc2898DeriveBytes for a
 * Rijndael transform. Nothing is cached: every property read runs its loader again against the
 * options captured at construction.
 */
using Microsoft.Extensions.Options;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Acquisition.SidexisDriver;
using Evvovik.Acquisition.Web.Core.Common.NodeAuthentication;
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace NodeCertificates
{
    internal sealed class NodeCertificateProvider
    {
        private readonly ILogger logger;

        private readonly NodeAuthenticationOptions options;

        public NodeCertificateProvider(IOptions<NodeAuthenticationOptions> nodeAuthenticationOptions, ILogger logger)
        {
            this.logger = logger;
            // Value is read once here, so every later load uses this snapshot of the options.
            this.options = nodeAuthenticationOptions.Value;
        }

        /// <summary>
        /// Each read loads and builds a new certificate; outside development mode the result is
        /// null when the named lookup fails, because LoadCertificateByName swallows the error.
        /// </summary>
        internal X509Certificate2 Certificate
        {
            get
            {
                return this.LoadNodeCertificate();
            }
        }

        internal X509Certificate2Collection TrustedCertificates
        {
            get
            {
                return this.LoadTrustedCertificates();
            }
        }

        internal byte[] IdentityBytes
        {
            get
            {
                return this.LoadIdentityBytes();
            }
        }

        private X509Certificate2 LoadNodeCertificate()
        {
            // Outside development mode the password is decrypted before the certificate is loaded
            // by name, so a decryption failure throws here rather than being logged and turned
            // into null.
            if (!this.options.DevelopmentMode)
            {
                SecureString password = this.DecryptPassword(SplitterHolder.qx6Q3SpN8(3542, SplitterHolder.Current));
                return this.LoadCertificateByName(SplitterHolder.qx6Q3SpN8(3634, SplitterHolder.Current), password);
            }
            // The option password is copied char by char into a SecureString; an empty password
            // still yields a non-null SecureString, so CreateCertificate takes the password
            // overload, while a null password throws at ToCharArray.
            SecureString secureString = new SecureString();
            char[] array = this.options.NodeCertificatePassword.ToCharArray();
            int i = 0;
            while (i < array.Length)
            {
                char node = array[i];
                secureString.AppendChar(node);
                i++;
            }
            return this.LoadCertificate(this.options.NodeCertificate, secureString);
        }

        /// <summary>
        /// Builds the decryption transform from material read from a stream, then decrypts the
        /// input text into a SecureString.
        /// </summary>
        private SecureString DecryptPassword(string encryptedPassword)
        {
            using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
            {
                using (Stream stream = ExportHolder.qx6Q3SpN8(SingletonHolder120.qx6Q3SpN8(typeof(SidexisServerWrapper), SingletonHolder120.Instance01), StringAppender.qx6Q3SpN8(StaticHolder94.qx6Q3SpN8(typeof(SidexisServerWrapper), StaticHolder94.Previous), SplitterHolder.qx6Q3SpN8(3748, SplitterHolder.Current), StringAppender.Uykq8pLvx9), ExportHolder.Current))
                {
                    using (BinaryReader binaryReader = new BinaryReader(stream))
                    {
                        // The salt is read from the stream, with its byte count taken from
                        // StaticHolder9.qx6Q3SpN8 applied to that stream and cast to int.
                        byte[] salt = StaticHolder21.qx6Q3SpN8(binaryReader, (int)StaticHolder9.qx6Q3SpN8(stream, StaticHolder9.Instance), StaticHolder21.Instance);
                        // A null result falls back to an empty string, so key derivation always
                        // gets a string to encode.
                        string passwordText = StaticHolder94.qx6Q3SpN8(typeof(SidexisServerWrapper), StaticHolder94.Previous) ?? "";
                        // The salt, the encoded password text and the 1000 iterations must all
                        // match those used when the value was encrypted, or the derived bytes
                        // differ and decryption fails or yields other text.
                        Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(salt, ByteEncoder.qx6Q3SpN8(EncodingProvider.qx6Q3SpN8(EncodingProvider.HSWqNpVK65), passwordText, ByteEncoder.LaNqPoC71T), 1000);
                        AccountFields.qx6Q3SpN8(rijndaelManaged, StaticHolder21.qx6Q3SpN8(rfc2898DeriveBytes, 16, StaticHolder21.Default), AccountFields.Phone);
                        AccountFields.qx6Q3SpN8(rijndaelManaged, StaticHolder21.qx6Q3SpN8(rfc2898DeriveBytes, 16, StaticHolder21.Default), AccountFields.Address);
                        ICryptoTransform transform = CipherTransformFactory.qx6Q3SpN8(rijndaelManaged, LabelKeys.qx6Q3SpN8(rijndaelManaged, LabelKeys.Caption), LabelKeys.qx6Q3SpN8(rijndaelManaged, LabelKeys.Tooltip), CipherTransformFactory.a71SwZf888);
                        using (MemoryStream memoryStream = new MemoryStream(StringBytesConverter.qx6Q3SpN8(encryptedPassword, StringBytesConverter.JUZSSilhky)))
                        {
                            // In Read mode the CryptoStream decrypts lazily as the StreamReader
                            // pulls data; the nested usings dispose reader, crypto stream and
                            // memory stream in that order.
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read))
                            {
                                using (StreamReader streamReader = new StreamReader(cryptoStream))
                                {
                                    SecureString secureString = new SecureString();
                                    // Reads from the decrypted stream until the EnumeratorAdvancer
                                    // check stops the loop, appending each converted result to the
                                    // SecureString so the plaintext is never built as a single
                                    // string here.
                                    while (!EnumeratorAdvancer.qx6Q3SpN8(streamReader, EnumeratorAdvancer.CbYSg27a6q))
                                    {
                                        StaticHolder33.qx6Q3SpN8(secureString, SingletonHolder06.qx6Q3SpN8(StaticHolder96.qx6Q3SpN8(streamReader, StaticHolder96.Backup), SingletonHolder06.Instance01), StaticHolder33.Instance);
                                    }
                                    return secureString;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Development mode adds the CA, the root certificate and then each pinned certificate in
        /// array order, all without passwords; a null PinnedCertificates array throws at Length.
        /// </summary>
        private X509Certificate2Collection LoadTrustedCertificates()
        {
            X509Certificate2Collection x509Certificate2Collection = new X509Certificate2Collection();
            if (this.options.DevelopmentMode)
            {
                x509Certificate2Collection.Add(this.LoadCertificate(this.options.CaCertificate, null));
                x509Certificate2Collection.Add(this.LoadCertificate(this.options.SidexisRootCertificate, null));
                string[] pinnedCertificates = this.options.PinnedCertificates;
                for (int i = 0; i < pinnedCertificates.Length; i++)
                {
                    string cert = pinnedCertificates[i];
                    x509Certificate2Collection.Add(this.LoadCertificate(cert, null));
                }
                return x509Certificate2Collection;
            }
            // Outside development mode exactly two certificates are requested by name, each
            // through the same logged lookup as the node certificate.
            x509Certificate2Collection.Add(this.LoadCertificateByName(SplitterHolder.qx6Q3SpN8(3824, SplitterHolder.Current), null));
            x509Certificate2Collection.Add(this.LoadCertificateByName(SplitterHolder.qx6Q3SpN8(3884, SplitterHolder.Current), null));
            return x509Certificate2Collection;
        }

        private byte[] LoadIdentityBytes()
        {
            if (this.options.DevelopmentMode)
            {
                // Uses the same converter and mode as LoadCertificate, so the token string must be
                // in the same text form as the certificate strings.
                return StringBytesConverter.qx6Q3SpN8(this.options.IdentityToken, StringBytesConverter.ki1SFNUxAU);
            }
            // Fetched by name like the certificates, but without a try block, so a failed lookup
            // propagates to the caller instead of returning null.
            return ByteEncoder.qx6Q3SpN8(this, SplitterHolder.qx6Q3SpN8(3958, SplitterHolder.Current), ByteEncoder.jDASOHFo7d);
        }

        private X509Certificate2 LoadCertificate(string cert, SecureString password = null)
        {
            byte[] rawData = StringBytesConverter.qx6Q3SpN8(cert, StringBytesConverter.ki1SFNUxAU);
            return CreateCertificate(password, rawData);
        }

        private X509Certificate2 LoadCertificateByName(string name, SecureString password = null)
        {
            X509Certificate2 result;
            // Any exception from the lookup or from certificate construction is logged and turned
            // into null, so callers must expect a null result.
            try
            {
                this.logger.Info(StringAppender.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(4034, SplitterHolder.Current), name, StringAppender.Uykq8pLvx9));
                byte[] rawData = ByteEncoder.qx6Q3SpN8(this, name, ByteEncoder.jDASOHFo7d);
                this.logger.Info(WindowHolder.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(4074, SplitterHolder.Current), rawData, WindowHolder.Dialog));
                result = CreateCertificate(password, rawData);
            }
            catch (Exception)
            {
                this.logger.Info(SplitterHolder.qx6Q3SpN8(4104, SplitterHolder.Current));
                result = null;
            }
            return result;
        }

        private static X509Certificate2 CreateCertificate(SecureString password, byte[] rawData)
        {
            // A null password selects the constructor without a password; any non-null value, even
            // an empty one, is passed on.
            if (password != null)
            {
                return new X509Certificate2(rawData, password);
            }
            return new X509Certificate2(rawData);
        }

        static NodeCertificateProvider()
        {
            // Runs before the first use of the class, so the initialization is in place before any
            // loader executes.
            StaticInitializer3.StaticInitializer.Initialize();
        }
    }
}
