namespace Dalrotia.SavapiNET
{
    /// <summary>
    /// The path and key defaults copy Savapi's static values when an instance is constructed, so
    /// later changes to SavapiSdkBinPath or LicenseFullPath do not reach existing instances.
    /// </summary>
    public class SavapiGlobalInitProperties
    {
        private uint _apiMajorVersion = 5;                              // Don't change this!
        private uint _apiMinorVersion = 3;                              // Don't change this!
        private uint _productId;                                        // MUST be set according to the integration agreement for SAVAPI
        private string _engineDirectoryPath = Savapi.SavapiSdkBinPath;  // This specifies where to locate the engine files
        private string _vdfDirectoryPath = Savapi.SavapiSdkBinPath;     // This specifies where to locate the VDF-files
        private string _avDllDirectoryPath = Savapi.SavapiSdkBinPath;   // This specifies where to locate the static dependencies
        private string _keyFileName = Savapi.LicenseFullPath;           // Full path of the engine key file
        
        public SavapiGlobalInitProperties() {}

        public uint ProductId
        {
            get { return _productId; }
            set { _productId = value; }
        }
        public string KeyFileName
        {
            get { return _keyFileName; }
            set { _keyFileName = value; }
        }
        public uint ApiMajorVersion
        {
            get { return _apiMajorVersion; }
            set { _apiMajorVersion = value; }
        }
        public uint ApiMinorVersion
        {
            get { return _apiMinorVersion; }
            set { _apiMinorVersion = value; }
        }
        public string EngineDirectoryPath
        {
            get { return _engineDirectoryPath; }
            set { _engineDirectoryPath = value; }
        }
        public string VdfsDirectoryPath
        {
            get { return _vdfDirectoryPath; }
            set { _vdfDirectoryPath = value; }
        }
        public string AvDllDirectoryPath
        {
            get { return _avDllDirectoryPath; }
            set { _avDllDirectoryPath = value; }
        }

        public SavapiGlobalInitProperties Clone()
        {
            // Shallow copy; every field is a value or an immutable string, so the copy is
            // independent of the original.
            return (SavapiGlobalInitProperties)MemberwiseClone();
        }
    }
}
