namespace Calvelix.Update.Internals
{
    public interface IFileCertificateValidator
    {
        /// <summary>
        /// This is the last setup check and runs only after the length and hash pass.
        /// </summary>
        bool IsFileSignedWithValidCertificate(string setupFile);
    }
}
