// Adds certificates to the CurrentUser stores: arguments are pairs <StoreName> <file> (.crt, or .pfx without password).
// Certificates of the same subject already in that store are replaced.
using System;
using System.Security.Cryptography.X509Certificates;

for (int i = 0; i + 1 < args.Length; i += 2)
{
    var cert = args[i + 1].EndsWith(".pfx")
        ? X509CertificateLoader.LoadPkcs12FromFile(args[i + 1], "", X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet)
        : X509CertificateLoader.LoadCertificateFromFile(args[i + 1]);
    using var store = new X509Store(Enum.Parse<StoreName>(args[i]), StoreLocation.CurrentUser);
    store.Open(OpenFlags.ReadWrite);
    store.RemoveRange(store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, cert.Subject, false));
    store.Add(cert);
    Console.WriteLine($"{cert.Subject} {cert.Thumbprint} -> CurrentUser/{args[i]}");
}
