using System;

namespace MyLocator
{
    /// <summary>
    /// Class that encapsulates a file requested from or to be uploaded to Locator
    /// </summary>
    public class MyLocFile : IDisposable
    {
        /// <summary>
        /// Name of the file
        /// </summary>
        public String Name
        {
            get
            {
                return sName;
            }
            set
            {
                sName = value;
            }
        }

        /// <summary>
        /// Version of the file
        /// </summary>
        public String Version
        {
            get
            {
                return sVersion;
            }
            set
            {
                sVersion = value;
            }
        }

        /// <summary>
        /// If the file is signed
        /// </summary>
        public bool IsSigned
        {
            get
            {
                return bSigned;
            }
            set
            {
                // Set independently of HasValidSignature; nothing keeps the two flags consistent.
                bSigned = value;
            }
        }

        /// <summary>
        /// If the signature is valid
        /// </summary>
        public bool HasValidSignature
        {
            get
            {
                return bValidSignature;
            }
            set
            {
                bValidSignature = value;
            }
        }

        /// <summary>
        /// Locator's unique file id
        /// </summary>
        public int FileId
        {
            get
            {
                return dwId;
            }
            set
            {
                dwId = value;
            }
        }

        /// <summary>
        /// File category (hardware_category)
        /// </summary>
        public int Category
        {
            get
            {
                return dwCategory;
            }
            set
            {
                dwCategory = value;
            }
        }

        /// <summary>
        /// size in bytes of the file
        /// </summary>
        public int Size
        {
            get
            {
                return dwFileSize;
            }
            set
            {
                // Stored as given and never checked against Data, so Size and Data.Length may
                // differ.
                dwFileSize = value;
            }
        }

        /// <summary>
        /// File contents
        /// </summary>
        public Byte[] Data
        {
            get
            {
                return pData;
            }
            set
            {
                // Keeps the caller's array reference, so later changes to that array show through
                // Data.
                pData = value;
            }
        }

        /// <summary>
        /// The path of the file on the local file system
        /// </summary>
        public String LocalPath
        {
            get
            {
                return sLocalPath;
            }
            set
            {
                sLocalPath = value;
            }
        }

        /// <summary>
        /// The optional file description
        /// </summary>
        public String Description
        {
            get
            {
                return sDescription;
            }
            set
            {
                sDescription = value;
            }
        }

        private String sName;
        private String sVersion;
        private String sLocalPath;
        private String sDescription;

        private bool bSigned;
        private bool bValidSignature;
        private int dwId;
        private int dwCategory;
        private int dwFileSize;

        //File contents
        private Byte[] pData;

        /// <summary>
        /// Constructor
        /// </summary>
        public MyLocFile()
        {
            // A new object reads as unsigned with no contents; Name, Version, LocalPath,
            // Description, FileId and Category stay null or zero until set.
            bSigned = false;
            bValidSignature = false;
            dwFileSize = 0;
            pData = null;
        }

        private void ReleaseResources()
        {
        }

        /// <summary>
        /// Releases resources held by the file object.
        /// </summary>
        /// <param name="disposing">True when called from Dispose, false when called during finalization.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Implementing IDisposable
        /// </summary>
        public void Dispose()
        {
            // Passing true tells overrides of Dispose(bool) that the call comes from user code, so
            // they may still touch other managed objects.
            Dispose(true);
            // Stops the runtime from finalizing this object once disposed; a subclass that adds a
            // finalizer calling Dispose(false) relies on this so its cleanup runs only once.
            GC.SuppressFinalize(this);
        }
    }
}
