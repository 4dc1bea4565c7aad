using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace solroRio.PDFWriter
{
    internal class PdfEncryption : Element.PdfObject
    {
        #region Static Data

        internal static int PrintPermissionBit = 4; //NOT PERMIT PRINTING
        internal static int EditPermissionBit = 8;  // NOT PERMIT MODIFY
        internal static int CopyPermissionBit = 16; // NOT PERMIT EXTRACT
        internal static int AnnotationPermissionBit = 32; // NOT PERMIT ANNOTATIONS
        internal static int FormFillingPermissionBit = 256; // NOT FILL TFORM
        internal static int AccessibilityPermissionBit = 512; // NOT EXTRACT - ACCESSADD
        internal static int DocumentAssemblyPermissionBit = 1024; // NOT ASSEMBLE
        internal static int HighQualityPrintPermissionBit = 2048; // NOT PERMIT PRINTING high

        private static byte[] PasswordPadding = new byte[] {
        0x28, (byte)0xBF, 0x4E, 0x5E, 0x4E, 0x75, (byte)0x8A, 0x41,
        0x64, 0x00, 0x4E, 0x56, (byte)0xFF, (byte)0xFA, 0x01, 0x08,
        0x2E, 0x2E, 0x00, (byte)0xB6, (byte)0xD0, 0x68, 0x3E, (byte)0x80,
        0x2F, 0x0C, (byte)0xA9, (byte)0xFE, 0x64, 0x53, 0x69, 0x7A };

        #endregion

        #region Private Data

        private bool useAes;
        private byte[] ownerKeyEntry;
        private byte[] userKeyEntry;
        private byte[] permsEntry;

        internal bool encryptionEnabled;
        private int currentObjectNumber;
        private byte[] decryptionKey;
        private Encryption currentEncryption;
        private Encryption decryptEncryption;
        private Encryption encryptEncryption;

        private byte[] encryptionKey;
        private byte[] objectKey;
        private bool encryptMetadata;
        private bool reservedFlag;

        private int permissions;
        private int revision;
        private Rc4Cipher rc4;
        private Md5Hasher hasher;
        private byte[] ownerEntry;
        private byte[] userEntry;
        private byte[] passwordBytes;
        private int keyLength;
        private bool isUserPassword;
        private bool isOwnerPassword;
        private byte[] recoveredUserPassword;
        private Element.PdfObject sourceObject;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the encryption dictionary of a new document.
        /// </summary>
        internal PdfEncryption(DocumentBase document) : base()
        {
            base.document = document;
            rc4 = new Rc4Cipher();
            hasher = new Md5Hasher();
            IsNew = true;
            encryptionEnabled = true;
            currentEncryption = Encryption.STANDARD_40Bit;
            encryptMetadata = true;
            reservedFlag = false;
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Write PDF code
        /// </summary>
        public override void Write(ref PdfStreamWriter á25)
        {
#if !ReadOnly
            if (this.ObjectNumber == 0)
                this.Register(base.document);
            base.document.SetObjectOffset(this.ObjectNumber, (int)á25.Position);

            á25.WriteLine(string.Format("{0} 0 obj", ObjectNumber)); 
            á25.WriteLine("<<");

            á25.WriteLine("/Filter /Standard");

            Encryption encryption = base.document.SecurityManager.Encryption;
            if (encryption == Encryption.AES_256Bit)
            {
                á25.Write("/OE <");
                á25.WriteHex(this.ownerKeyEntry);
                á25.WriteLine(">");

                á25.Write("/UE <");
                á25.WriteHex(this.userKeyEntry);
                á25.WriteLine(">");

                á25.Write("/Perms <");
                á25.WriteHex(this.permsEntry);
                á25.WriteLine(">");

                á25.WriteLine("/Length 256");

                á25.WriteLine("/V 5");
                á25.WriteLine("/R 5");
                á25.WriteLine("/StmF /StdCF");
                á25.WriteLine("/StrF /StdCF");
                á25.WriteLine(string.Format("/CF << /StdCF << /AuthEvent /DocOpen /CFM /AESV3 /Length 32 >> >>"));
            }
            else if (encryption == Encryption.AES_128Bit)
            {
                á25.WriteLine("/Length 128");

                á25.WriteLine("/V 4");
                á25.WriteLine("/R 4");
                á25.WriteLine("/StmF /StdCF");
                á25.WriteLine("/StrF /StdCF");
                á25.WriteLine(string.Format("/CF << /StdCF << /AuthEvent /DocOpen /CFM /AESV2 /Length 16 >> >>"));
            }
            else if (encryption == Encryption.STANDARD_128Bit)
            {
                á25.WriteLine("/Length 128");

                á25.WriteLine("/V 2");
                á25.WriteLine("/R 3");
            }
            else
            {
                á25.WriteLine("/Length 40");

                á25.WriteLine("/V 1");
                á25.WriteLine("/R 2");
            }

            á25.Write("/O <");
            á25.WriteHex(this.ownerEntry);
            á25.WriteLine(">");

            á25.Write("/U <");
            á25.WriteHex(this.userEntry);
            á25.WriteLine(">");

            á25.WriteLine(string.Format("/P {0} ", permissions));

            á25.WriteLine(">>");
            á25.WriteLine("endobj");
#endif
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Wraps the encryption dictionary read from an existing document.
        /// </summary>
        internal PdfEncryption(Element.PdfObject pdfSecurity) : base()
        {
            IsNew = false;
            base.document = pdfSecurity.document;
            base.dictionary = pdfSecurity.dictionary;
            pendingOffset = pdfSecurity.pendingOffset;
            base.SetObjectIds(pdfSecurity.ObjectNumber, pdfSecurity.generation);
            sourceObject = pdfSecurity;

            rc4 = new Rc4Cipher();
            hasher = new Md5Hasher();
            encryptionEnabled = true;
        }

        public override bool IsModified
        {
            get { return modified; }
            set
            {
                modified = value;
                if (sourceObject != null)
                    sourceObject.IsModified = value;
            }
        }

        #endregion

        #region Override Methods       

        /// <summary>
        /// Write PDF code
        /// </summary>
        public override void Close(ref PdfStreamWriter á25)
        {
#if !ReadOnly
            if (IsClosed) 
                return;

            if (isNew)
                this.Write(ref á25);
            closed = true;
#endif
        }

        #endregion

        #region Properties

        internal int CurrentObjectNumber()
        {
            return this.currentObjectNumber;
        }

        #endregion

        #region Encryption methods

        /// <summary>
        /// Function to compute the encryption entries and the encryption key
        /// from the given owner password and user password
        /// </summary>
        /// <param name="ownerPassword">String containing 
        /// Owner Password</param>
        /// <param name="userPassword">String containing 
        /// User Password</param>
        internal void SetString(string ownerPassword, string userPassword, bool encrypt)
        {
            if (!encrypt)
            {
                this.Authenticate(string.Empty, base.document.documentId, false);
                return;
            }

            bool changedEncryption = false;

            if (ownerPassword == null)
                ownerPassword = "";
            if (userPassword == null)
                userPassword = "";
            // no owner password: the user password stands for it
            if (ownerPassword.Length == 0)
                ownerPassword = userPassword;

            int keylen = 0;

            if (this.currentEncryption != base.document.SecurityManager.Encryption)
            {
                changedEncryption = true;
            }
            this.currentEncryption = base.document.SecurityManager.Encryption;
            this.encryptEncryption = this.currentEncryption;

            if (this.currentEncryption == Encryption.AES_256Bit)
            {
                this.reservedFlag = false;
                keylen = 32;
                this.revision = 5;
                this.useAes = true;
            }
            else if (this.currentEncryption == Encryption.AES_128Bit)
            {
                this.reservedFlag = false;
                keylen = 16;
                this.revision = 4;
                this.useAes = true;
            }
            else if (this.currentEncryption == Encryption.STANDARD_128Bit)
            {
                this.reservedFlag = false;
                keylen = 16;
                this.revision = 3;
            }
            else
            {
                this.reservedFlag = false;
                keylen = 5;
                this.revision = 2;
            }


            this.permissions = this.GetPermissions();

            byte[] ownerValue;
            byte[] userValue;
            byte[] ownerKey;
            byte[] userKey;
            byte[] ownerEncryptionKey;
            byte[] userEncryptionKey;
            byte[] permsKey;

            byte[] documentID = base.document.documentId;
            if (this.currentEncryption == Encryption.AES_256Bit)
            {
                permsKey = new byte[16];

                this.encryptionKey = new byte[32];

                var iv = new byte[16];

                var oValueSalt = new byte[8];
                var oKeySalt = new byte[8];
                var uValueSalt = new byte[8];
                var uKeySalt = new byte[8];

                using (var rng = new RNGCryptoServiceProvider())
                {
                    rng.GetNonZeroBytes(oValueSalt);
                    rng.GetNonZeroBytes(oKeySalt);
                    rng.GetNonZeroBytes(uValueSalt);
                    rng.GetNonZeroBytes(uKeySalt);
                    rng.GetNonZeroBytes(this.encryptionKey);
                }

                userKey = GetAesPassword(userPassword);
                var shaValidationSalt = new System.Security.Cryptography.SHA256Managed();

                shaValidationSalt.TransformBlock(userKey, 0, userKey.Length, null, 0);
                shaValidationSalt.TransformFinalBlock(uValueSalt, 0, uValueSalt.Length); //This is the hash, basically


                byte[] hashWithSalt = shaValidationSalt.Hash;
                userValue = new byte[48];
                //Writes out the hash value and then the salts
                System.Array.Copy(hashWithSalt, 0, userValue, 0, 32);
                System.Array.Copy(uValueSalt, 0, userValue, 32, 8);
                System.Array.Copy(uKeySalt, 0, userValue, 40, 8);
                byte[] hash = null;

                shaValidationSalt.Initialize();
                shaValidationSalt.TransformBlock(userKey, 0, userKey.Length, null, 0);
                shaValidationSalt.TransformFinalBlock(uKeySalt, 0, uKeySalt.Length); //This is the hash, basically
                hash = shaValidationSalt.Hash;

                userEncryptionKey = this.AesCrypt(this.encryptionKey, this.encryptionKey.Length, hash, iv, true);


                ownerKey = GetAesPassword(ownerPassword);

                shaValidationSalt.Initialize();
                shaValidationSalt.TransformBlock(ownerKey, 0, ownerKey.Length, null, 0);
                shaValidationSalt.TransformBlock(oValueSalt, 0, oValueSalt.Length, null, 0);
                shaValidationSalt.TransformFinalBlock(userValue, 0, userValue.Length);


                var hash2 = shaValidationSalt.Hash;
                ownerValue = new byte[48];
                //Writes out the hash value and then the salts
                System.Array.Copy(hash2, 0, ownerValue, 0, 32);
                System.Array.Copy(oValueSalt, 0, ownerValue, 32, 8);
                System.Array.Copy(oKeySalt, 0, ownerValue, 40, 8);


                byte[] hash3 = null;

                shaValidationSalt.Initialize();
                shaValidationSalt.TransformBlock(ownerKey, 0, ownerKey.Length, null, 0);
                shaValidationSalt.TransformBlock(oKeySalt, 0, oKeySalt.Length, null, 0);
                shaValidationSalt.TransformFinalBlock(userValue, 0, userValue.Length);
                hash3 = shaValidationSalt.Hash;

                ownerEncryptionKey = this.AesCrypt(this.encryptionKey, this.encryptionKey.Length, hash3, iv, true);

                permsKey[0] = (byte)(this.permissions);
                permsKey[1] = (byte)(this.permissions >> 8);
                permsKey[2] = (byte)(this.permissions >> 16);
                permsKey[3] = (byte)(this.permissions >> 24);
                permsKey[4] = 0xFF;
                permsKey[5] = 0xFF;
                permsKey[6] = 0xFF;
                permsKey[7] = 0xFF;

                permsKey[8] = this.encryptMetadata ? (byte)0x54 : (byte)0x46;
                permsKey[9] = 0x61;
                permsKey[10] = 0x64;
                permsKey[11] = 0x62;

                permsKey = AesCrypt(permsKey, permsKey.Length, this.encryptionKey, iv, true);
            }
            else
            {
                ownerKey = PadPassword(ownerPassword);
                userKey = PadPassword(userPassword);
                ownerValue = ComputeEncryptedKey(ownerKey, userKey, this.revision, keylen);
                userValue = ComputeOwnerHash(userKey, ownerValue, this.permissions, documentID, this.revision, keylen);

                ownerEncryptionKey = null;
                userEncryptionKey = null;
                permsKey = null;
            }

            if (IsNew)
            {
                this.ownerEntry = ownerValue;
                this.userEntry = userValue;

                if (currentEncryption == Encryption.AES_256Bit)
                {
                    this.ownerKeyEntry = ownerEncryptionKey;
                    this.userKeyEntry = userEncryptionKey;
                    this.permsEntry = permsKey;
                }
            }
            else
            {
                if (encrypt)
                {
                    if (changedEncryption)
                    {
                        base.dictionary.Clear();
                        this.SetDictionaryItem("Filter", new PdfName("Standard"));

                        if (this.currentEncryption == Encryption.AES_256Bit)
                        {
                            this.SetDictionaryItem("Length", new PdfNumber(256));
                            this.SetDictionaryItem("V", new PdfNumber(5));
                            this.SetDictionaryItem("R", new PdfNumber(5));
                            this.SetDictionaryItem("StrF", new PdfName("StdCF"));
                            this.SetDictionaryItem("StmF", new PdfName("StdCF"));
                            PdfDictionary cf1 = new PdfDictionary();
                            cf1.AddOrUpdate("AuthEvent", new PdfName("DocOpen"));
                            cf1.AddOrUpdate("CFM", new PdfName("AESV3"));
                            cf1.AddOrUpdate("Length", new PdfNumber(32));
                            PdfDictionary cf0 = new PdfDictionary();
                            cf0.AddOrUpdate("StdCF", cf1);
                            this.SetDictionaryItem("CF", cf0);
                        }
                        else if (this.currentEncryption == Encryption.AES_128Bit)
                        {
                            this.SetDictionaryItem("Length", new PdfNumber(128));
                            this.SetDictionaryItem("V", new PdfNumber(4));
                            this.SetDictionaryItem("R", new PdfNumber(4));
                            this.SetDictionaryItem("StrF", new PdfName("StdCF"));
                            this.SetDictionaryItem("StmF", new PdfName("StdCF"));
                            PdfDictionary cf1 = new PdfDictionary();
                            cf1.AddOrUpdate("AuthEvent", new PdfName("DocOpen"));
                            cf1.AddOrUpdate("CFM", new PdfName("AESV2"));
                            cf1.AddOrUpdate("Length", new PdfNumber(16));
                            PdfDictionary cf0 = new PdfDictionary();
                            cf0.AddOrUpdate("StdCF", cf1);
                            this.SetDictionaryItem("CF", cf0);
                        }
                        else if (this.currentEncryption == Encryption.STANDARD_128Bit)
                        {
                            this.SetDictionaryItem("Length", new PdfNumber(128));
                            this.SetDictionaryItem("V", new PdfNumber(2));
                            this.SetDictionaryItem("R", new PdfNumber(3));
                        }
                        else
                        {
                            this.SetDictionaryItem("Length", new PdfNumber(40));
                            this.SetDictionaryItem("V", new PdfNumber(1));
                            this.SetDictionaryItem("R", new PdfNumber(2));
                        }
                    }

                    this.SetDictionaryItem("O", new PdfString(Helper.BytesToHex(ownerValue), true, true, false));
                    this.SetDictionaryItem("U", new PdfString(Helper.BytesToHex(userValue), true, true, false));
                    this.SetDictionaryItem("P", new PdfNumber(this.permissions.ToString()));

                    if (this.currentEncryption == Encryption.AES_256Bit)
                    {
                        this.SetDictionaryItem("OE", new PdfString(Helper.BytesToHex(ownerEncryptionKey), true, true, false));
                        this.SetDictionaryItem("UE", new PdfString(Helper.BytesToHex(userEncryptionKey), true, true, false));
                        this.SetDictionaryItem("Perms", new PdfString(Helper.BytesToHex(permsKey), true, true, false));
                    }
                    modified = encrypt;
                }
            }

            if (this.currentEncryption != Encryption.AES_256Bit)
                this.encryptionKey = this.ComputeDocumentKey(userKey, ownerValue, this.permissions, documentID, this.revision, keylen);
        }

        /// <summary>
        /// Function to check the given password against the encryption
        /// dictionary and to compute the key for decryption
        /// </summary>
        /// <param name="userPassword">String containing 
        /// the password</param>
        /// <param name="documentID">Byte array containing 
        /// Document Id of PDF file</param>
        private void Authenticate(string userPassword, byte[] documentID, bool encrypt)
        {
            byte[] vp = null;

            if (userPassword == null)
                userPassword = "";

            if (encrypt)
            {
                // This check is to confirm that the opened PDF Document has useful 
                // reference for decryption
                if (!Helper.StringEquals(base.GetString("Filter", false), "Standard", true))
                {
                    return;
                }

                this.keyLength = 0;
                // Get The Permission from permission table
                if (!this.TryGetInt("P", out this.permissions))
                {
                    return;
                }

                if (!this.TryGetInt("R", out this.revision))
                {
                    return;
                }

                if (!this.TryGetInt("Length", out this.keyLength))
                {
                    return;
                }

                this.keyLength /= 8;

                // To Get The Document's "O" value
                this.ownerEntry = this.ReadEntryBytes("O");

                // To Get The Document's "U" value
                this.userEntry = this.ReadEntryBytes("U");

                if (this.revision == 5)
                {
                    this.passwordBytes = GetAesPassword(userPassword);
                    this.ownerKeyEntry = this.ReadEntryBytes("OE");
                    this.userKeyEntry = this.ReadEntryBytes("UE");
                    this.permsEntry = this.ReadEntryBytes("Perms");
                }
                else
                {

                    // This is done to confirm that the password entered by the user is correct
                    this.passwordBytes = Helper.StringToBytes(userPassword);
                    // To check whether the password entered is User Password 
                    this.isUserPassword = this.VerifyUserKey(this.passwordBytes, this.userEntry, this.ownerEntry, this.permissions, documentID, this.revision, this.keyLength);
                    // To check whether the password entered is Owner Password 
                    this.isOwnerPassword = this.VerifyPassword(this.passwordBytes, this.userEntry, this.ownerEntry, this.permissions, documentID, this.revision, this.keyLength);
                }

                if (this.revision == 2)
                {
                    this.currentEncryption = Encryption.STANDARD_40Bit;
                }
                else if (this.revision == 3)
                {
                    this.currentEncryption = Encryption.STANDARD_128Bit;
                }
                else if (this.revision == 4)
                {
                    this.currentEncryption = Encryption.AES_128Bit;
                    this.useAes = true;
                }
                else if (this.revision == 5)
                {
                    this.currentEncryption = Encryption.AES_256Bit;
                    this.useAes = true;
                }
            }

            // This is to calculate the user key depending upon the password  
            if (this.revision == 5)
            {
                var iv = new byte[16];

                if (
                    this.ownerEntry == null || this.ownerEntry.Length != 48 ||
                    this.ownerKeyEntry == null || this.ownerKeyEntry.Length != 32 ||

                    this.userEntry == null || this.userEntry.Length != 48 ||
                    this.userKeyEntry == null || this.userKeyEntry.Length != 32 ||

                    this.permsEntry == null || this.permsEntry.Length != 16
                    )
                {
                    base.document.readErrors.e = true;
                    base.document.readErrors.f += "Security Not Valid";
                    return;
                }

                byte[] uValueSalt = new byte[8];
                byte[] uKeySalt = new byte[8];

                System.Array.Copy(this.userEntry, 32, uValueSalt, 0, 8);
                System.Array.Copy(this.userEntry, 40, uKeySalt, 0, 8);

                var shaBer = new System.Security.Cryptography.SHA256Managed();

                shaBer.TransformBlock(this.passwordBytes, 0, this.passwordBytes.Length, null, 0);
                shaBer.TransformFinalBlock(uValueSalt, 0, uValueSalt.Length);

                bool res;
                if (Helper.BytesEqualPrefix(shaBer.Hash, this.userEntry, 32))
                {
                    this.isUserPassword = true;

                    byte[] hash = null;

                    shaBer.Initialize();
                    shaBer.TransformBlock(this.passwordBytes, 0, this.passwordBytes.Length, null, 0);
                    shaBer.TransformFinalBlock(uKeySalt, 0, uKeySalt.Length);
                    hash = shaBer.Hash;

                    vp = this.AesCrypt(this.userKeyEntry, this.userKeyEntry.Length, hash, iv, false);
                }
                else
                {
                    byte[] oValueSalt = new byte[8];
                    byte[] oKeySalt = new byte[8];

                    System.Array.Copy(this.ownerEntry, 32, oValueSalt, 0, 8);
                    System.Array.Copy(this.ownerEntry, 40, oKeySalt, 0, 8);

                    shaBer.Initialize();
                    shaBer.TransformBlock(this.passwordBytes, 0, this.passwordBytes.Length, null, 0);
                    shaBer.TransformBlock(oValueSalt, 0, oValueSalt.Length, null, 0);
                    shaBer.TransformFinalBlock(this.userEntry, 0, this.userEntry.Length);

                    if (!Helper.BytesEqualPrefix(shaBer.Hash, this.ownerEntry, 32))
                    {
                        base.document.readErrors.e = true;
                        base.document.readErrors.f += "Password Not Valid";
                        return;
                    }

                    this.isOwnerPassword = true;

                    byte[] hash = null;

                    shaBer.Initialize();
                    shaBer.TransformBlock(this.passwordBytes, 0, this.passwordBytes.Length, null, 0);
                    shaBer.TransformBlock(oKeySalt, 0, oKeySalt.Length, null, 0);
                    shaBer.TransformFinalBlock(this.userEntry, 0, this.userEntry.Length);
                    hash = shaBer.Hash;

                    vp = this.AesCrypt(this.ownerKeyEntry, this.ownerKeyEntry.Length, hash, iv, false);
                }

                res = false;

                if (vp == null || vp.Length != 32)
                {
                    res = true;
                }
                else
                {
                    this.permsEntry = this.AesCrypt(this.permsEntry, this.permsEntry.Length, vp, iv, false);
                }

                if (
                    res ||
                    this.permsEntry == null || this.permsEntry.Length != 16 ||
                    this.permsEntry[9] != 0x61 || this.permsEntry[10] != 0x64 || this.permsEntry[11] != 0x62
                    )
                {
                    base.document.readErrors.e = true;
                    base.document.readErrors.f += "Password Not Valid";
                    return;
                }
            }
            else if (this.isUserPassword)
            {
                vp = this.ComputeDocumentKey(this.passwordBytes, this.ownerEntry, this.permissions, documentID, this.revision, this.keyLength);
            }
            else if (this.isOwnerPassword)
            {
                if (encrypt)
                    this.recoveredUserPassword = this.DeriveBaseKey(this.passwordBytes, this.ownerEntry, this.revision, this.keyLength);
                vp = this.ComputeDocumentKey(this.recoveredUserPassword, this.ownerEntry, this.permissions, documentID, this.revision, this.keyLength);
            }
            else
            {
                base.document.readErrors.e = true;
                base.document.readErrors.f += "Password Not Valid";
            }

            if (encrypt)
            {
                this.decryptionKey = vp;
                this.decryptEncryption = this.currentEncryption;
            }
            else
            {
                this.encryptionKey = vp;
                this.encryptEncryption = this.currentEncryption;
            }
        }

        internal void ApplySecurity(string userPassword, byte[] documentID)
        {
            SecurityManager sm = base.document.SecurityManager;

            this.Authenticate(userPassword, documentID, true);

            sm.k = userPassword;
            sm.UserPassword = userPassword;
            sm.l = this.currentEncryption;

            sm.c = ((PrintPermissionBit & this.permissions) == PrintPermissionBit);
            sm.b = ((EditPermissionBit & this.permissions) == EditPermissionBit);
            sm.a = ((CopyPermissionBit & this.permissions) == CopyPermissionBit);
            sm.d = ((AnnotationPermissionBit & this.permissions) == AnnotationPermissionBit);
            sm.g = ((FormFillingPermissionBit & this.permissions) == FormFillingPermissionBit);
            sm.e = ((AccessibilityPermissionBit & this.permissions) == AccessibilityPermissionBit);
            sm.f = ((DocumentAssemblyPermissionBit & this.permissions) == DocumentAssemblyPermissionBit);
            sm.h = ((HighQualityPrintPermissionBit & this.permissions) == HighQualityPrintPermissionBit);
        }

        /// <summary>
        /// Function to get the permission of the document
        /// </summary>
        /// <returns>returns a integer value which determines 
        /// the permission for the documentation</returns>
        private int GetPermissions()
        {
            SecurityManager sm = base.document.SecurityManager;

            int permission = -4;

            if (!sm.AllowPrint)
            {
                permission -= PrintPermissionBit;
            }
            if (!sm.AllowEdit)
            {
                permission -= EditPermissionBit;
            }
            if (!sm.AllowCopy)
            {
                permission -= CopyPermissionBit;
            }
            if (!sm.AllowUpdateAnnotsAndFields)
            {
                permission -= AnnotationPermissionBit;
            }
            if (this.revision >= 3)
            {
                if (!sm.AllowFormFilling)
                {
                    permission -= FormFillingPermissionBit;
                }
                if (!sm.AllowAccessibility)
                {
                    permission -= AccessibilityPermissionBit;
                }
                if (!sm.AllowDocumentAssembly)
                {
                    permission -= DocumentAssemblyPermissionBit;
                }
                if (!sm.AllowHighQualityPrinting)
                {
                    permission -= HighQualityPrintPermissionBit;
                }
            }
            return permission;
        }

        internal bool VerifyPassword(byte[] password, byte[] userHash, byte[] ownerHash, int permision, byte[] documentID, int encode_type, int value)
        {
            byte[] hashKey = this.DeriveBaseKey(password, ownerHash, encode_type, value);
            return this.VerifyUserKey(hashKey, userHash, ownerHash, permision, documentID, encode_type, value);
        }

        internal byte[] DeriveBaseKey(byte[] ownerPassword, byte[] ownerHash, int encode_type, int value)
        {
            if (ownerPassword == null)
            {
                return null;
            }

            try
            {
                Rc4Cipher rc4_cipher = new Rc4Cipher();

                byte[] ofobj = PadPassword(ownerPassword);
                Md5Hasher md5 = new Md5Hasher();
                md5.b(ofobj);
                byte[] mdbyte = md5.a();
                byte[] hash = new byte[value];
                Array.Copy(mdbyte, 0, hash, 0, value);
                byte[] out1;
                // check the encryption type
                if (encode_type == 3 || encode_type == 4)
                {
                    for (int i = 0; i < 50; i++)
                    {
                        Array.Copy(md5.a(hash), 0, hash, 0, value);
                    }
                }

                out1 = new byte[value];
                Array.Copy(hash, 0, out1, 0, value);
                if (encode_type == 2)
                {
                    return rc4_cipher.a(ownerHash, out1);
                }

                if (encode_type == 3 || encode_type == 4)
                {
                    byte[] incr_hash = new byte[out1.Length];
                    byte[] C = new byte[ownerHash.Length];
                    Array.Copy(ownerHash, 0, C, 0, ownerHash.Length);

                    for (int i = 19; i >= 0; i--)
                    {
                        Array.Copy(out1, 0, incr_hash, 0, out1.Length);
                        for (int j = 0; j < incr_hash.Length; j++)
                        {
                            incr_hash[j] = (byte)(incr_hash[j] ^ (byte)i);
                        }
                        C = rc4_cipher.a(C, incr_hash);
                    }
                    return C;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Function is used to check whether the given user password
        /// matches the user value of the PDF file
        /// </summary>
        /// <param name="userPassword">Byte array containing user password</param>
        /// <param name="userHash">Byte array containing user value of PDF file</param>
        /// <param name="ownerHash">Byte array containing owner value of PDF file</param>
        /// <param name="permision">Permissions of the accessing the pdf file</param>
        /// <param name="documentID">Byte object containing Document Id of PDF file</param>
        /// <param name="encode_type">revision of the security handler</param>
        /// <param name="value"> variable integer specifies the key length</param>
        /// <returns>boolean specifiying true if the user password is correct false otherwise</returns>
        internal bool VerifyUserKey(byte[] userPassword, byte[] userHash, byte[] ownerHash, int permision, byte[] documentID, int encode_type, int value)
        {
            byte[] key = this.ComputeOwnerHash(userPassword, ownerHash, permision, documentID, encode_type, value);
            if (encode_type == 2)
            {
                return Helper.BytesEqual(userHash, key);
            }
            else if (encode_type == 3 || encode_type == 4)
            {
                return Helper.BytesEqualPrefix(userHash, key, 16);
            }
            return false;
        }

        /// <summary>
        /// Function used to calculate the user value of the PDF file
        /// </summary>
        /// <param name="userpass">Byte array containing User password</param>
        /// <param name="ownerpass">Byte array containing owner value of PDF file</param>
        /// <param name="permission"></param>
        /// <param name="documentByte_id">Byte array containing Document Id of PDF file</param>
        /// <returns>User value of the PDF file</returns>
        internal byte[] ComputeOwnerHash(byte[] userpass, byte[] ownerpass, int permission, byte[] documentByte_id, int encode_type, int value)
        {
            // Instance variables for RC4 and MD5 class
            Rc4Cipher rc4_cipher = new Rc4Cipher();
            // Key Creation
            byte[] mdbyte = this.ComputeDocumentKey(userpass, ownerpass, permission, documentByte_id, encode_type, value);
            if (encode_type == 2)
            {
                return rc4_cipher.a(PasswordPadding, mdbyte);
            }

            if (encode_type == 4 || encode_type == 3)
            {
                try
                {
                    // Key creation stage 2
                    Md5Hasher md5 = new Md5Hasher();

                    md5.b(PasswordPadding);
                    md5.b(documentByte_id);
                    byte[] mdbyte1 = md5.a();
                    byte[] hash = new byte[mdbyte.Length];
                    // Key Creation stage 3
                    for (int i = 0; i < 20; i++)
                    {
                        Array.Copy(mdbyte, 0, hash, 0, hash.Length);
                        for (int j = 0; j < hash.Length; j++)
                        {
                            hash[j] = (byte)(hash[j] ^ i);
                        }
                        mdbyte1 = rc4_cipher.a(mdbyte1, hash);
                    }
                    byte[] newkey = new byte[32];
                    // Key Creation last stage
                    Array.Copy(mdbyte1, 0, newkey, 0, 16);
                    Array.Copy(PasswordPadding, 0, newkey, 16, 16);
                    return newkey;
                }
                catch (Exception)
                {
                }
            }
            return null;

        }

        /// <summary>
        /// Function used to calculate the owner value of the PDF file
        /// </summary>
        /// <param name="ownerpass">Byte array containing Owner password</param>
        /// <param name="userpass">Byte array containing User password</param>
        /// <returns>Owner value of the PDF file</returns>
        internal byte[] ComputeEncryptedKey(byte[] ownerpass, byte[] userpass, int encode_type, int value)
        {
            if (ownerpass == null || userpass == null)
            {
                return null;
            }

            try
            {
                // Instance variables for RC4 and MD5 class
                Rc4Cipher rc4_cipher = new Rc4Cipher();
                byte[] docByte_id;
                byte[] document;
                byte[] mdbyte;

                // Key creation
                byte[] ofobj = PadPassword(ownerpass);
                Md5Hasher md5 = new Md5Hasher();
                md5.b(ofobj);
                // Key creation stage 2
                docByte_id = md5.a(); // hash_key
                document = new byte[value];
                // Key value is given according to the encryption
                Array.Copy(docByte_id, 0, document, 0, value);

                // Key creation stage 5
                if (encode_type == 3 || encode_type == 4)
                {
                    for (int i = 0; i < 50; i++)
                    {
                        Array.Copy(md5.a(document), 0, document, 0, value);
                    }
                }

                mdbyte = new byte[value];
                Array.Copy(document, 0, mdbyte, 0, value); // Second CheckValue
                // key creation stage 6
                byte[] temp = PadPassword(userpass);
                byte[] moveit = rc4_cipher.a(temp, mdbyte);


                // Key creation last stage
                if (encode_type == 3 || encode_type == 4)
                {
                    byte[] hash = new byte[mdbyte.Length];
                    for (int i = 1; i < 20; i++)
                    {
                        Array.Copy(mdbyte, 0, hash, 0, mdbyte.Length);
                        for (int j = 0; j < hash.Length; j++)
                        {
                            hash[j] = (byte)(hash[j] ^ (byte)i);
                        }
                        moveit = rc4_cipher.a(moveit, hash);
                    }
                }
                return moveit;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Function used to calculate the key for further RC4,
        /// AES encryption or decryption
        /// </summary>
        /// <param name="userpass">Byte array containing User password</param>
        /// <param name="ownerHash">Byte array containing owner value of PDF file</param>
        /// <param name="permission">Permissions of the accessing the pdf file</param>
        /// <param name="documentID">Byte array containing Document Id of PDF file</param>
        /// <returns>Key used for RC4, AES for encryption or decryption</returns>
        internal byte[] ComputeDocumentKey(byte[] userpass, byte[] ownerHash, int permission, byte[] documentID, int encode_type, int value)
        {
            byte[] key = new byte[value];
            try
            {
                // Key creation
                byte[] padded = PadPassword(userpass);
                Md5Hasher md5 = new Md5Hasher();
                md5.b(padded);
                md5.b(ownerHash);
                md5.a((byte)permission);
                md5.a((byte)(permission >> 8));
                md5.a((byte)(permission >> 16));
                md5.a((byte)(permission >> 24));
                md5.b(documentID);
                byte[] mdbyte = md5.a();

                byte[] hash = new byte[value];
                Array.Copy(mdbyte, 0, hash, 0, value);
                if (encode_type == 3 || encode_type == 4)
                {
                    for (int i = 0; i < 50; i++)
                    {
                        Array.Copy(md5.a(hash), 0, hash, 0, value);
                    }
                }

                Array.Copy(hash, 0, key, 0, value);
            }
            catch
            {
            }
            return key;
        }

        private static byte[] PadPassword(byte[] password)
        {
            if (password == null || password.Length == 0)
            {
                return PasswordPadding;
            }

            byte[] padded = new byte[PasswordPadding.Length];
            int count = Math.Min(password.Length, padded.Length);
            Array.Copy(password, 0, padded, 0, count);
            Array.Copy(PasswordPadding, 0, padded, count, PasswordPadding.Length - count);
            return padded;
        }

        private byte[] PadPassword(string password)
        {
            if (Helper.IsNullOrEmpty(password))
            {
                return PasswordPadding;
            }
            return PadPassword(Helper.StringToBytes(password));
        }

        internal void SetObjectIds(int objNum, int objGen)
        {
            this.UpdateObjectKey(objNum, objGen, true);
        }

        internal void UpdateObjectKey(int objNum, int objGen, bool encrypt)
        {
            if (encrypt && !this.encryptionEnabled)
            {
                return;
            }

            this.currentEncryption = encrypt ? this.encryptEncryption : this.decryptEncryption;
            if (this.currentEncryption == Encryption.AES_256Bit)
            {
                this.objectKey = encrypt ? this.encryptionKey : this.decryptionKey;
                useAes = true;
                return;
            }
            else
            {
                if (this.currentEncryption == Encryption.AES_128Bit) useAes = true;
                else useAes = false;

                byte[] key = encrypt ? encryptionKey : decryptionKey;
                currentObjectNumber = objNum;
                objectKey = new byte[key.Length + 5 + (currentEncryption == Encryption.AES_128Bit ? 4 : 0)];
                Array.Copy(key, 0, objectKey, 0, key.Length);
                var i = key.Length;
                objectKey[i] = (byte)objNum;
                objectKey[++i] = (byte)(objNum >> 8);
                objectKey[++i] = (byte)(objNum >> 16);
                objectKey[++i] = (byte)objGen;
                objectKey[++i] = (byte)(objGen >> 8);
                if (currentEncryption == Encryption.AES_128Bit)
                {
                    objectKey[++i] = 0x73;
                    objectKey[++i] = 0x41;
                    objectKey[++i] = 0x6C;
                    objectKey[++i] = 0x54;
                }

                var md5 = new Md5Hasher();
                var md5_result = md5.a(objectKey);
                i = Math.Min(objectKey.Length, 16);
                objectKey = new byte[i];
                System.Array.Copy(md5_result, 0, objectKey, 0, i);
            }
        }

        #region Encrypt

        internal byte[] EncryptStream(int objNum, int objGen, byte[] b, int count, bool encrypt)
        {
            if (!this.encryptionEnabled) return b;
            if (currentObjectNumber != objNum || encrypt)
                this.SetObjectIds(objNum, objGen);

            return (useAes) ?
                this.AesEncrypt(b, count, objectKey, objectKey.Length) :
                this.rc4.a(b, count, objectKey, objectKey.Length);
        }

        internal byte[] EncryptBytes(byte[] b, int count)
        {
            if (!this.encryptionEnabled) return b;
            return (useAes) ?
                this.AesEncrypt(b, count, objectKey, objectKey.Length) :
                this.rc4.a(b, count, objectKey, objectKey.Length);
        }

        internal int GetEncryptedLength(int length)
        {
            if (useAes)
                return (length / 16 + 1) * 16 + 16;
            else
                return length;
        }

        private byte[] AesEncrypt(byte[] b, int count, byte[] key, int length)
        {
            try
            {
                using (AesManaged aes = new AesManaged())
                {
                    aes.Key = key;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;

                    ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                    using (MemoryStream ms = new MemoryStream())
                    {
                        ms.Write(aes.IV, 0, aes.IV.Length);
                        using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                        {
                            cs.Write(b, 0, count);
                            cs.FlushFinalBlock();
                            return ms.ToArray();
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        #endregion

        #region Decrypt

        internal byte[] EncryptObjectData(int objNum, int objGen, byte[] b, int count, bool encrypt)
        {
            if (currentObjectNumber != objNum || encrypt) this.UpdateObjectKey(objNum, objGen, false);

            return (useAes) ?
                this.AesDecrypt(b, count, objectKey, objectKey.Length) :
                this.rc4.a(b, count, objectKey, objectKey.Length);
        }

        internal byte[] TransformData(byte[] b, int count)
        {
            return (useAes) ?
                this.AesDecrypt(b, count, objectKey, objectKey.Length) :
                this.rc4.a(b, count, objectKey, objectKey.Length);
        }

        internal string GetString(string b, bool utf8)
        {
            if (Helper.IsNullOrEmpty(b)) return string.Empty;
            if (utf8) b = PdfString.HexDecode(b);
            var data = Helper.StringToBytes(b);
            return Helper.BytesToLatin1String(this.TransformData(data, data.Length));
        }

        private byte[] ReadEntryBytes(string key)
        {
            PdfData pd = this.GetDictionaryItem(key);
            if (null == pd || pd.DataType != PdfDataType.String) return null;
            return PdfString.GetBytes((PdfString)pd);
        }

        private byte[] AesDecrypt(byte[] b, int count, byte[] key, int length)
        {
            try
            {
                if (count == 0 || count < 32) return null;

                var iv = new byte[16];
                Array.Copy(b, iv, iv.Length);

                using (AesManaged aes = new AesManaged())
                {
                    aes.Key = key;
                    aes.IV = iv;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;

                    ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write))
                        {
                            cs.Write(b, 16, count - 16);
                            cs.FlushFinalBlock();
                            return ms.ToArray();
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        #endregion

        private static byte[] GetAesPassword(string s)
        {
            byte[] out1 = System.Text.Encoding.UTF8.GetBytes(s);
            if (out1.Length > 127)
            {
                System.Array.Resize(ref out1, 127);
            }
            return out1;
        }

        private byte[] AesCrypt(byte[] data, int count, byte[] key1, byte[] iv, bool encrypt)
        {
            try
            {
                using (AesManaged aes = new AesManaged())
                {
                    aes.Key = key1;
                    aes.IV = iv;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.None;

                    ICryptoTransform encryptor;
                    if (encrypt)
                        encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                    else
                        encryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                        {
                            cs.Write(data, 0, count);
                            cs.FlushFinalBlock();
                            return ms.ToArray();
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        #endregion
    }
}
