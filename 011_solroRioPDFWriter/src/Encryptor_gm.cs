/*
 * Derives the keys and the /O and /U strings of the PDF Standard security handler, writes the
 * encryption dictionary, and supplies per-object keys for encrypting content, all with MD5_gm
 * digests and RC4_gm passes. InitializeEncryptor_gm must run before Write_gm, because Write_gm
 * emits the _memO_pm and _memU_pm values it stores, and before Encrypt_gm, which reads
 * _encryptKey_pm. Text layout is handled by two more classes: WordInfo_gm measures one word or
 * space, and LineInfo_gm gathers them. A LineInfo_gm is reset with Initialize_gm, filled with
 * AddWord_gm, and then Flush_gm trims and aligns it into WordUnit_gm entries.
 */
#region

using System;
using solroRio.PDFWriter.Element;

#endregion

namespace solroRio.PDFWriter
{
    /// <summary>
    /// Summary description for Encryptor_gm.
    /// </summary>
    internal class Encryptor_gm : PdfObject
    {
        #region Variables and Constants

        /// <summary>
        /// Single-bit masks for the permission word; InitializeDecryptor_gm tests each one with a
        /// bitwise AND against _permission_pm, and GetPermission_pm subtracts the same values to
        /// clear the matching bits.
        /// </summary>
        internal static int ALLOW_PRINT_gm = 4;

        internal static int ALLOW_EDIT_gm = 8;

        internal static int ALLOW_COPY_gm = 16;

        internal static int ALLOW_UPDATE_ANNOTS_gm = 32;

        internal static int ALLOW_FORM_FILL_gm = 256;

        internal static int ALLOW_ACCESSIBILITY_gm = 512;

        internal static int ALLOW_DOCUMENT_ASSEMBLY_gm = 1024;

        internal static int ALLOW_HIGH_QUALITY_PRINT_gm = 2048;

        /// <summary>
        /// This 32-byte table pads every password to exactly 32 bytes in BinPassword_pm, stands in
        /// for an empty password, and makes up the last 16 bytes of the revision 3/4 /U value.
        /// </summary>
        private static readonly byte[] PADDING_pm = new byte[]
            {
                40,
                (byte) 191,
                78,
                (byte) 94,
                78,
                (byte) 117,
                (byte) 138,
                65,
                100,
                0,
                78,
                (byte) 86,
                (byte) 255,
                (byte) 250,
                1,
                8,
                46,
                46,
                0,
                (byte) 182,
                (byte) 208,
                104,
                (byte) 62,
                (byte) 128,
                47,
                12,
                (byte) 169,
                (byte) 254,
                100,
                83,
                (byte) 105,
                (byte) 122
            };

        /// <summary>
        /// Object number whose key is cached in _objKey_pm; Encrypt_gm compares against it to skip
        /// rebuilding the key for repeated calls on the same object.
        /// </summary>
        private int _curObjId_pm;

        /// <summary>
        /// Document key built by Initialize_gm when reading; GenerateObjKey_gm uses it when its
        /// encrypt flag is false.
        /// </summary>
        private byte[] _decryptKey_pm;

        /// <summary>
        /// Document key for writing, 5 bytes for 40-bit and 16 bytes for 128-bit, set by
        /// InitializeEncryptor_gm or Initialize_gm.
        /// </summary>
        private byte[] _encryptKey_pm;

        /// <summary>
        /// Per-object key, at most 16 bytes, rebuilt by GenerateObjKey_gm and consumed by both
        /// Encrypt_gm overloads.
        /// </summary>
        private byte[] _objKey_pm;

        private bool _encryptMetadata_pm;

        private bool _embeddedFilesOnly_pm;

        /// <summary>
        /// Signed permission word written as /P and hashed into the key; bits cleared by
        /// GetPermission_pm mark denied rights.
        /// </summary>
        private int _permission_pm;

        /// <summary>
        /// Set to 2 for 40-bit or 3 for 128-bit; it selects the extra hashing rounds and the /U
        /// layout.
        /// </summary>
        private int _revision_pm;

        private RC4_gm _rc4_pm;

        private MD5_gm _md5_pm;

        /// <summary>
        /// Computed /O and /U byte strings that Write_gm emits as hex; InitializeEncryptor_gm
        /// stores them only when the object is new.
        /// </summary>
        private byte[] _memO_pm;

        private byte[] _memU_pm;

        /// <summary>
        /// Password bytes, key length and password-kind flags that Initialize_gm reads to choose
        /// between the user-password and owner-password key paths.
        /// </summary>
        private byte[] _memPwd_pm;

        private int _memLength_pm;

        private bool _memIsUserPassword_pm = false;

        private bool _memIsOwnerPassword_pm = false;

        /// <summary>
        /// User password recovered from /O with the owner password; Initialize_gm fills it only in
        /// decrypt mode, and then uses it to build the key.
        /// </summary>
        private byte[] _memComputedUserPassword_pm;

        internal bool useEncryption_gm = false;

        private PdfObject _template_pm = null;

        #endregion Variables and Constants

        #region Constructors

        /// <summary>
        /// Marking the object new makes Close_gm write the dictionary; the RC4_gm and MD5_gm
        /// instances created here are reused by Encrypt_gm.
        /// </summary>
        internal Encryptor_gm(DocumentBase d)
        {
            doc_gm = d;
            _rc4_pm = new RC4_gm();
            _md5_pm = new MD5_gm();
            IsNew = true;
            useEncryption_gm = true;
        }

        #endregion Constructors


        #region PdfObject Methods

        public override void Write_gm(ref BufferStream_gm bs_pm)
        {
            // The object's byte offset must be recorded before anything is written, so the
            // cross-reference entry points at the "obj" header.
            doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs_pm.Size_gm);
            bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
            bs_pm.Write13_gm("<<");
            bs_pm.Write13_gm("/Filter /Standard");
            Encryption encryption = doc_gm.SecurityManager.Encryption;
            // The 128-bit setting writes /Length 128, /V 2 and /R 3; any other setting falls back
            // to /Length 40, /V 1 and /R 2, matching the revision chosen in
            // InitializeEncryptor_gm.
            if (encryption == Encryption.Use128BitKey)
            {
                bs_pm.Write13_gm("/Length 128");
                bs_pm.Write13_gm("/V 2");
                bs_pm.Write13_gm("/R 3");
            }
            else
            {
                bs_pm.Write13_gm("/Length 40");
                bs_pm.Write13_gm("/V 1");
                bs_pm.Write13_gm("/R 2");
            }
            // /O and /U are raw bytes and can contain any value, so they are written as hex
            // strings between angle brackets.
            bs_pm.Write_gm("/O <");
            bs_pm.WriteHex_gm(_memO_pm);
            bs_pm.Write13_gm(">");
            bs_pm.Write_gm("/U <");
            bs_pm.WriteHex_gm(_memU_pm);
            bs_pm.Write13_gm(">");
            // /P is written as a signed decimal; for example, denying only printing gives -8.
            bs_pm.Write13_gm(String.Format("/P {0} ", _permission_pm));
            bs_pm.Write13_gm(">>");
            bs_pm.Write13_gm("endobj");
        }

        internal override bool IsModified_gm
        {
            get
            {
                return _modified_gm;
            }
            // Setting the flag also pushes it to _template_pm when one is attached, so both
            // objects stay in the same modified state.
            set
            {
                _modified_gm = value;
                if (_template_pm != null)
                {
                    _template_pm.IsModified_gm = value;
                }
            }
        }

        public override void Close_gm(ref BufferStream_gm bs_pm)
        {
            // Closing twice does nothing. The dictionary is written only for a new object, and the
            // object is marked closed either way.
            if (IsClosed) return;
            if (_isNew_gm)
            {
                Write_gm(ref bs_pm);
            }
            closed_gm = true;
        }

        #endregion PdfObject Methods


        #region Encryption Methods
        internal int CurObjId_gm
        {
            get
            {
                return _curObjId_pm;
            }
        }

        internal void InitializeEncryptor_gm(string ownerPassword_pm, string userPassword_pm, bool modified_pm)
        {
            // With no changes, the key is rebuilt through Initialize_gm from the stored password
            // state and the document ID, instead of recomputing /O and /U.
            if (!modified_pm)
            {
                Initialize_gm(string.Empty, doc_gm.ID_gm, false);
                return;
            }
            // Null passwords are treated as empty strings, which BinPassword_pm turns into the
            // bare 32-byte padding table.
            if (ownerPassword_pm == null)
            {
                ownerPassword_pm = "";
            }
            if (userPassword_pm == null)
            {
                userPassword_pm = "";
            }
            byte[] ownerPwd_pm = BinPassword_pm(ownerPassword_pm);
            byte[] userPwd_pm = BinPassword_pm(userPassword_pm);
            // num is the key length in bytes: 16 for 128-bit and 5 for 40-bit. It is passed as
            // length_pm to every key and password computation below.
            int num = 0;
            Encryption encryption = doc_gm.SecurityManager.Encryption;
            if (encryption == Encryption.Use128BitKey)
            {
                _embeddedFilesOnly_pm = false;
                num = 16;
                _revision_pm = 3;
            }
            else
            {
                _embeddedFilesOnly_pm = false;
                num = 5;
                _revision_pm = 2;
            }
            // This has to come after _revision_pm is set, because GetPermission_pm clears the four
            // higher permission bits only when the revision is 3.
            _permission_pm = GetPermission_pm();
            byte[] id_pm = doc_gm.ID_gm;
            // The order matters: /O is derived from both passwords, /U is derived from the user
            // password and that /O, and the key below again uses /O, the permissions and the
            // document ID.
            byte[] array = ComputeOwnerPassword_gm(ownerPwd_pm, userPwd_pm, _revision_pm, num);
            byte[] array2 = computeUserPassword_gm(userPwd_pm, array, _permission_pm, id_pm, _revision_pm, num);
            // Only a new encryption object takes the freshly computed /O and /U. An existing one
            // is just flagged modified, and in both cases the encryption key is replaced.
            if (IsNew)
            {
                _memO_pm = array;
                _memU_pm = array2;
            }
            else if (modified_pm)
            {
                _modified_gm = modified_pm;
            }
            _encryptKey_pm = computeEncryptedKey_gm(userPwd_pm, array, _permission_pm, id_pm, _revision_pm, num);
        }

        internal void Initialize_gm(string password_pm, byte[] id_pm, bool isDecrypt_pm)
        {
            byte[] array = null;
            if (password_pm == null)
            {
                password_pm = "";
            }
            // With a user password, the key comes straight from the stored password bytes. With an
            // owner password, the user password is first recovered from /O in decrypt mode, and
            // the key is built from that.
            if (_memIsUserPassword_pm)
            {
                array = computeEncryptedKey_gm(_memPwd_pm, _memO_pm, _permission_pm, id_pm, _revision_pm, _memLength_pm);
            }
            else if (_memIsOwnerPassword_pm)
            {
                if (isDecrypt_pm)
                {
                    _memComputedUserPassword_pm = GetUserPassword_gm(_memPwd_pm, _memO_pm, _revision_pm, _memLength_pm);
                }
                array = computeEncryptedKey_gm(_memComputedUserPassword_pm, _memO_pm, _permission_pm, id_pm, _revision_pm, _memLength_pm);
            }
            else
            {
                doc_gm.readErrors_gm.encryptor_gm = true;
                doc_gm.readErrors_gm.msgError_gm += "Password Not Valid";
            }
            if (isDecrypt_pm)
            {
                _decryptKey_pm = array;
            }
            else
            {
                _encryptKey_pm = array;
            }
        }

        internal void InitializeDecryptor_gm(string password_pm, byte[] id_pm)
        {
            SecurityManager securityManager = doc_gm.SecurityManager;
            // The password is checked and turned into a key first. The same string is then
            // recorded as both owner and user password on the SecurityManager.
            Initialize_gm(password_pm, id_pm, true);
            securityManager.ownerPwd_gm = password_pm;
            securityManager.UserPassword = password_pm;
            // Only revisions 2 and 3 map to a key size; any other revision leaves encryption_gm
            // unchanged.
            if (_revision_pm == 2)
            {
                securityManager.encryption_gm = (Encryption.Use40BitKey);
            }
            else if (_revision_pm == 3)
            {
                securityManager.encryption_gm = (Encryption.Use128BitKey);
            }
            // Each allow flag is true when its bit is set in _permission_pm; for example, -8 has
            // bit 4 cleared, so allowPrint_gm is false while copy and edit stay allowed.
            securityManager.allowPrint_gm = (ALLOW_PRINT_gm & _permission_pm) == ALLOW_PRINT_gm;
            securityManager.allowEdit_gm = (ALLOW_EDIT_gm & _permission_pm) == ALLOW_EDIT_gm;
            securityManager.allowCopy_gm = (ALLOW_COPY_gm & _permission_pm) == ALLOW_COPY_gm;
            securityManager.allowUpdateAnnotsAndFields_gm = (ALLOW_UPDATE_ANNOTS_gm & _permission_pm) == ALLOW_UPDATE_ANNOTS_gm;
            securityManager.allowFormFilling_gm = (ALLOW_FORM_FILL_gm & _permission_pm) == ALLOW_FORM_FILL_gm;
            securityManager.allowAccessibility_gm = (ALLOW_ACCESSIBILITY_gm & _permission_pm) == ALLOW_ACCESSIBILITY_gm;
            securityManager.allowDocumentAssembly_gm = (ALLOW_DOCUMENT_ASSEMBLY_gm & _permission_pm) == ALLOW_DOCUMENT_ASSEMBLY_gm;
            securityManager.allowHighQualityPrinting_gm = (ALLOW_HIGH_QUALITY_PRINT_gm & _permission_pm) == ALLOW_HIGH_QUALITY_PRINT_gm;
        }

        private int GetPermission_pm()
        {
            SecurityManager securityManager = doc_gm.SecurityManager;
            // -4 has every bit set except the lowest two. Each denied right subtracts its bit
            // value, which clears exactly that bit because it starts out set. For example, denying
            // printing and copying gives -4 - 4 - 16 = -24.
            int num = -4;
            if (!securityManager.AllowPrint)
            {
                num -= 4;
            }
            if (!securityManager.AllowEdit)
            {
                num -= 8;
            }
            if (!securityManager.AllowCopy)
            {
                num -= 16;
            }
            if (!securityManager.AllowUpdateAnnotsAndFields)
            {
                num -= 32;
            }
            // Form filling, accessibility, assembly and high-quality printing can only be denied
            // at revision 3; at revision 2 those bits stay set.
            if (_revision_pm == 3)
            {
                if (!securityManager.AllowFormFilling)
                {
                    num -= 256;
                }
                if (!securityManager.AllowAccessibility)
                {
                    num -= 512;
                }
                if (!securityManager.AllowDocumentAssembly)
                {
                    num -= 1024;
                }
                if (!securityManager.AllowHighQualityPrinting)
                {
                    num -= 2048;
                }
            }
            return num;
        }

        internal bool IsOwnerPassword_gm(byte[] ownerPassword_pm, byte[] u, byte[] o, int permissions_pm, byte[] id_pm, int revision_pm, int length_pm)
        {
            // An owner password is accepted when the user password recovered from /O with it
            // passes the normal user-password check against /U.
            byte[] userPassword_pm = GetUserPassword_gm(ownerPassword_pm, o, revision_pm, length_pm);
            return IsUserPassword_gm(userPassword_pm, u, o, permissions_pm, id_pm, revision_pm, length_pm);
        }

        internal byte[] GetUserPassword_gm(byte[] ownerPassword_pm, byte[] o, int revision_pm, long length_pm)
        {
            // A null password returns null, and so does any exception or a revision other than 2,
            // 3 or 4.
            if (ownerPassword_pm == null)
            {
                return null;
            }
            try
            {
                RC4_gm rC4_gm = new RC4_gm();
                // The RC4 key is the MD5_gm digest of the padded owner password, cut to length_pm
                // bytes. Revisions 3 and 4 rehash those bytes 50 more times, the same steps
                // ComputeOwnerPassword_gm uses.
                byte[] array = BinPassword_pm(ownerPassword_pm);
                MD5_gm mD5_gm = new MD5_gm();
                mD5_gm.Update_gm(array);
                byte[] array2 = mD5_gm.Digest_gm();
                byte[] array3 = new byte[length_pm];
                Array.Copy(array2, 0L, array3, 0L, length_pm);
                if (revision_pm == 3 || revision_pm == 4)
                {
                    for (int i = 0; i < 50; i++)
                    {
                        Array.Copy(mD5_gm.ComputeHash_gm(array3), 0L, array3, 0L, length_pm);
                    }
                }
                byte[] array4 = new byte[(int)length_pm];
                Array.Copy(array3, 0, array4, 0, (int)length_pm);
                switch (revision_pm)
                {
                    // Revision 2 makes a single RC4_gm pass over /O with that key.
                    case 2:
                        return rC4_gm.Encrypt_gm(o, array4);
                    case 3:
                    case 4:
                        {
                            byte[] array5 = new byte[array4.Length];
                            byte[] array6 = new byte[o.Length];
                            Array.Copy(o, 0, array6, 0, o.Length);
                            // The twenty passes run with the key XORed by 19 down to 0, the
                            // reverse of the 0 to 19 order ComputeOwnerPassword_gm uses to build
                            // /O. A copy of o is processed, so the caller's array is left
                            // unchanged.
                            for (int j = 19; j >= 0; j--)
                            {
                                Array.Copy(array4, 0, array5, 0, array4.Length);
                                for (int k = 0; k < array5.Length; k++)
                                {
                                    array5[k] = (byte)(array5[k] ^ (byte)j);
                                }
                                array6 = rC4_gm.Encrypt_gm(array6, array5);
                            }
                            return array6;
                        }
                }
            }
            catch
            {
            }
            return null;
        }

        internal bool IsUserPassword_gm(byte[] password_pm, byte[] u, byte[] o, int permissions_pm, byte[] id_pm, int revision_pm, int length_pm)
        {
            byte[] array = computeUserPassword_gm(password_pm, o, permissions_pm, id_pm, revision_pm, length_pm);
            // Revision 2 compares the whole computed /U. Revisions 3 and 4 compare only the first
            // 16 bytes, because the rest of the computed value is padding.
            if (revision_pm == 2)
            {
                return Helper_gm.IsEqualBytes_gm(u, array);
            }
            if (revision_pm == 3 || revision_pm == 4)
            {
                return Helper_gm.IsEqualBytes_gm(u, array, 16);
            }
            return false;
        }

        internal byte[] computeUserPassword_gm(byte[] password_pm, byte[] o, int permissions_pm, byte[] id_pm, int revision_pm, int length_pm)
        {
            // /U is computed with the document key derived from this password, so a stored /U can
            // be matched only with the right password and the same /O, permissions and ID.
            RC4_gm rC4_gm = new RC4_gm();
            byte[] array = computeEncryptedKey_gm(password_pm, o, permissions_pm, id_pm, revision_pm, length_pm);
            switch (revision_pm)
            {
                // Revision 2: /U is the padding table passed once through RC4_gm with the key.
                case 2:
                    {
                        return rC4_gm.Encrypt_gm(PADDING_pm, array);
                    }
                case 3:
                case 4:
                    {
                        try
                        {
                            // Revisions 3 and 4: hash the padding table followed by the document
                            // ID, then apply twenty RC4_gm passes, each with the key XORed by the
                            // pass number 0 to 19. XOR with 0 leaves the key as it is on the first
                            // pass.
                            MD5_gm mD5_gm = new MD5_gm();
                            mD5_gm.Update_gm(PADDING_pm);
                            mD5_gm.Update_gm(id_pm);
                            byte[] array2 = mD5_gm.Digest_gm();
                            byte[] array3 = new byte[array.Length];
                            for (int i = 0; i < 20; i++)
                            {
                                Array.Copy(array, 0, array3, 0, array3.Length);
                                for (int j = 0; j < array3.Length; j++)
                                {
                                    array3[j] = (byte)(array3[j] ^ i);
                                }
                                array2 = rC4_gm.Encrypt_gm(array2, array3);
                            }
                            // The result is 32 bytes: the 16 bytes from the passes, followed by
                            // the first 16 bytes of the padding table.
                            byte[] array4 = new byte[32];
                            Array.Copy(array2, 0, array4, 0, 16);
                            Array.Copy(PADDING_pm, 0, array4, 16, 16);
                            return array4;
                        }
                        catch
                        {
                        }
                        // An exception in the revision 3/4 branch, or any other revision, ends in
                        // a null return.
                        break;
                    }
            }
            return null;
        }

        internal byte[] ComputeOwnerPassword_gm(byte[] ownerPassword_pm, byte[] userPassword_pm, int revision_pm, int length_pm)
        {
            // Either password being null yields null, as does any exception during the
            // computation.
            if (ownerPassword_pm == null || userPassword_pm == null)
            {
                return null;
            }
            try
            {
                RC4_gm rC4_gm = new RC4_gm();
                // The key is the MD5_gm digest of the padded owner password, cut to length_pm
                // bytes (5 or 16); revisions 3 and 4 rehash it 50 more times.
                byte[] array = BinPassword_pm(ownerPassword_pm);
                MD5_gm mD5_gm = new MD5_gm();
                mD5_gm.Update_gm(array);
                byte[] array2 = mD5_gm.Digest_gm();
                byte[] array3 = new byte[length_pm];
                Array.Copy(array2, 0, array3, 0, length_pm);
                if (revision_pm == 3 || revision_pm == 4)
                {
                    for (int i = 0; i < 50; i++)
                    {
                        Array.Copy(mD5_gm.ComputeHash_gm(array3), 0, array3, 0, length_pm);
                    }
                }
                byte[] array4 = new byte[length_pm];
                Array.Copy(array3, 0, array4, 0, length_pm);
                // The padded user password is passed through RC4_gm with that key; the result
                // becomes /O for revision 2.
                byte[] array5 = BinPassword_pm(userPassword_pm);
                byte[] array6 = rC4_gm.Encrypt_gm(array5, array4);
                if (revision_pm == 3 || revision_pm == 4)
                {
                    byte[] array7 = new byte[array4.Length];
                    // Revisions 3 and 4 add nineteen more passes, with the key XORed by 1 to 19,
                    // for twenty passes in total counting the one above.
                    for (int j = 1; j < 20; j++)
                    {
                        Array.Copy(array4, 0, array7, 0, array4.Length);
                        for (int k = 0; k < array7.Length; k++)
                        {
                            array7[k] = (byte)(array7[k] ^ (byte)j);
                        }
                        array6 = rC4_gm.Encrypt_gm(array6, array7);
                    }
                }

                return array6;
            }
            catch
            {
            }
            return null;
        }

        internal byte[] computeEncryptedKey_gm(byte[] password_pm, byte[] o, int permissions_pm, byte[] id_pm, int revision_pm, int length_pm)
        {
            // The result array is allocated before the try, so an exception returns a length_pm
            // array that was never filled instead of null.
            byte[] array = new byte[length_pm];
            try
            {
                byte[] array2 = BinPassword_pm(password_pm);
                MD5_gm mD5_gm = new MD5_gm();
                // The digest input is the padded password, then /O, then the four permission bytes
                // lowest first, then the document ID. For example, -4 contributes 252, 255, 255,
                // 255.
                mD5_gm.Update_gm(array2);
                mD5_gm.Update_gm(o);
                byte val = (byte)permissions_pm;
                byte val2 = (byte)(permissions_pm >> 8);
                byte val3 = (byte)(permissions_pm >> 16);
                byte val4 = (byte)(permissions_pm >> 24);
                mD5_gm.Update_gm(val);
                mD5_gm.Update_gm(val2);
                mD5_gm.Update_gm(val3);
                mD5_gm.Update_gm(val4);
                mD5_gm.Update_gm(id_pm);
                byte[] array3 = mD5_gm.Digest_gm();
                byte[] array4 = new byte[length_pm];
                Array.Copy(array3, 0, array4, 0, length_pm);
                // For revisions 3 and 4, only the first length_pm bytes are rehashed 50 times, and
                // each new digest is cut back to length_pm.
                if (revision_pm == 3 || revision_pm == 4)
                {
                    for (int i = 0; i < 50; i++)
                    {
                        Array.Copy(mD5_gm.ComputeHash_gm(array4), 0, array4, 0, length_pm);
                    }
                }
                Array.Copy(array4, 0, array, 0, length_pm);
            }
            catch
            {
            }
            return array;
        }

        private static byte[] BinPassword_pm(byte[] password_pm)
        {
            // Null or empty input returns the shared PADDING_pm array itself, not a copy, so
            // writing into the result would change the table.
            if (password_pm == null || password_pm.Length == 0)
            {
                return PADDING_pm;
            }
            // Passwords are cut or filled to 32 bytes. A 3-byte password keeps its 3 bytes
            // followed by the first 29 padding bytes, and a 40-byte password keeps only its first
            // 32.
            byte[] array = new byte[PADDING_pm.Length];
            int num = Math.Min(password_pm.Length, array.Length);
            Array.Copy(password_pm, 0, array, 0, num);
            Array.Copy(PADDING_pm, 0, array, num, PADDING_pm.Length - num);
            return array;
        }
        private byte[] BinPassword_pm(string password_pm)
        {
            // Strings are converted with Helper_gm.GetISOBytes_gm and then padded by the byte
            // overload; a string that Helper_gm.IsNullString_gm flags maps straight to the padding
            // table.
            if (Helper_gm.IsNullString_gm(password_pm))
            {
                return PADDING_pm;
            }
            return BinPassword_pm(Helper_gm.GetISOBytes_gm(password_pm));
        }

        internal void GenerateObjKey_gm(int objIndex_pm, int genID_pm)
        {
            // The short overload always builds the key from the encryption key.
            GenerateObjKey_gm(objIndex_pm, genID_pm, true);
        }
        internal void GenerateObjKey_gm(int objIndex_pm, int genID_pm, bool encrypt_pm)
        {
            // This needs the chosen key to be set; the decrypt key exists only after
            // InitializeDecryptor_gm or Initialize_gm in decrypt mode.
            byte[] keyData = encrypt_pm ? _encryptKey_pm : _decryptKey_pm;
            _curObjId_pm = objIndex_pm;
            // Five bytes are appended to the document key: the low three bytes of the object
            // number and the low two bytes of the generation number, lowest byte first.
            _objKey_pm = new byte[keyData.Length + 5];
            Array.Copy(keyData, 0, _objKey_pm, 0, keyData.Length);
            int num = _objKey_pm.Length;
            _objKey_pm[num - 5] = (byte)objIndex_pm;
            _objKey_pm[num - 4] = (byte)(objIndex_pm >> 8);
            _objKey_pm[num - 3] = (byte)(objIndex_pm >> 16);
            _objKey_pm[num - 2] = (byte)genID_pm;
            _objKey_pm[num - 1] = (byte)(genID_pm >> 8);

            MD5_gm mD5_gm = new MD5_gm();
            byte[] array = mD5_gm.ComputeHash_gm(_objKey_pm);
            // The MD5_gm digest of those bytes is cut to the key length plus 5, capped at 16. A
            // 5-byte key gives a 10-byte object key; a 16-byte key gives 21, capped to 16.
            num = Math.Min(_objKey_pm.Length, 16);
            _objKey_pm = new byte[num];
            Array.Copy(array, 0, _objKey_pm, 0, num);
        }

        internal byte[] Encrypt_gm(int objIndex_pm, int genID_pm, byte[] data_pm, int size_pm, bool isModified_pm)
        {
            // The cached object key is reused while the object number matches; the isModified_pm
            // flag forces a rebuild even for the same object.
            if (_curObjId_pm != objIndex_pm || isModified_pm)
            {
                GenerateObjKey_gm(objIndex_pm, genID_pm);
            }
            return _rc4_pm.Encrypt_gm(data_pm, size_pm, _objKey_pm, _objKey_pm.Length);
        }

        /// <summary>
        /// This overload uses whatever object key was generated last, so GenerateObjKey_gm or the
        /// other Encrypt_gm overload must have run first for the intended object.
        /// </summary>
        internal byte[] Encrypt_gm(byte[] data_pm, int size_pm)
        {
            return _rc4_pm.Encrypt_gm(data_pm, size_pm, _objKey_pm, _objKey_pm.Length);
        }

        #endregion Encryption Methods
    }

    #region Word for Line Breaking

    /// <summary>
    /// Summary description for WordInfo_gm.
    /// </summary>
    internal class WordInfo_gm
    {
        private float _width_pm;

        private InputInfo_gm _input_pm;

        private WordType_gm _type_pm;

        private Graphics.StyleBase _style_pm;

        private CharInfoList_gm _charInfolist_pm;

        /// <summary>
        /// A word starts empty with zero width; AddChar_gm adds characters and their widths one at
        /// a time.
        /// </summary>
        internal WordInfo_gm(WordType_gm type_pm, InputInfo_gm input_pm)
        {
            _width_pm = 0;
            _type_pm = type_pm;
            _input_pm = input_pm;
            _style_pm = input_pm.Style_gm;
            _charInfolist_pm = new CharInfoList_gm();
        }

        /// <summary>
        /// Takes a prebuilt width with the characters, and does not re-measure them against the
        /// style.
        /// </summary>
        internal WordInfo_gm(WordType_gm type_pm, InputInfo_gm input_pm, CharInfo_gm[] charInfo_pm, float width_pm)
        {
            _width_pm = width_pm;
            _type_pm = type_pm;
            _input_pm = input_pm;
            _style_pm = input_pm.Style_gm;
            _charInfolist_pm = new CharInfoList_gm(charInfo_pm);
        }

        internal float Width_gm
        {
            get
            {
                return _width_pm;
            }
        }

        /// <summary>
        /// This setter adds to the width rather than replacing it, so assigning 3 to a word 20 wide
        /// leaves it 23 wide; LineInfo_gm.Flush_gm uses it to widen spaces when justifying.
        /// </summary>
        internal float ExtraWidth_gm
        {
            set
            {
                _width_pm += value;
            }
        }

        internal InputInfo_gm InputInfo_gm
        {
            get
            {
                return _input_pm;
            }
        }

        internal WordType_gm Type_gm
        {
            get
            {
                return _type_pm;
            }
        }

        internal CharInfoList_gm CharInfos_gm
        {
            get
            {
                return _charInfolist_pm;
            }
        }

        /// <summary>
        /// A positive text raise lifts the glyphs, so it adds to the ascent; for example, ascent 8
        /// with raise 2 gives 10. A negative raise adds nothing here.
        /// </summary>
        internal float Ascent_gm
        {
            get
            {
                float raise_pm = _style_pm._textRaise_gm;
                return _style_pm.Font.GetAscent(_style_pm.FontSize)
                        + ((raise_pm > 0) ? raise_pm : 0);
            }
        }

        internal float Descent_gm
        {
            // The descent is returned as a positive size. A negative raise lowers the text, so its
            // magnitude is added; for example, descent 2 with raise -3 gives 5.
            get
            {
                float raise_pm = _style_pm._textRaise_gm;
                return Math.Abs(_style_pm.Font.GetDescent(_style_pm.FontSize))
                        + ((raise_pm < 0) ? Math.Abs(raise_pm) : 0);
            }
        }

        internal float LineGap_gm
        {
            get
            {
                return _style_pm.Font.GetLineGap(_style_pm.FontSize);
            }
        }

        internal bool BreakLongWord_gm
        {
            get
            {
                // Splitting is allowed only when the style asks for best word fit and the word has
                // more than four characters; a five-character word qualifies.
                if (_input_pm.Style_gm.BestWordFit
                        && _charInfolist_pm.Size_gm > 4)
                {
                    return true;
                }
                return false;
            }
        }

        internal bool IsNull_gm
        {
            get
            {
                // A word with no characters counts as null, and LineInfo_gm.AddWord_gm ignores it.
                if (_charInfolist_pm.Size_gm > 0)
                {
                    return false;
                }
                return true;
            }
        }

        internal bool IsSpace_gm
        {
            get
            {
                if (_type_pm == WordType_gm.Space_gm)
                {
                    return true;
                }
                return false;
            }
        }

        internal bool Decorated_gm
        {
            get
            {
                // The word counts as decorated when its style is decorated or its input carries a
                // link, which makes the whole line decorated.
                if (_style_pm.Decorated_gm || _input_pm.URI_gm != null)
                {
                    return true;
                }
                return false;
            }
        }

        internal void AddChar_gm(int index_pm, char chr_pm)
        {
            // Each character's width is its font width at the style's size plus the character
            // spacing, and that sum is both stored on the character and added to the word width.
            float width_pm = _style_pm.Font.GetCharWidth(chr_pm, _style_pm.FontSize);
            width_pm += _style_pm._charSpace_gm;
            _width_pm += width_pm;
            _charInfolist_pm.Add_gm(new CharInfo_gm(index_pm, chr_pm, width_pm));
        }
    }

    #endregion Word for Line Breaking

    #region Text Line

    /// <summary>
    /// Summary description for LineInfo_gm.
    /// </summary>
    internal class LineInfo_gm
    {
        private float _indent_pm;

        private TextAlignment _align_pm;

        private float _linespace_pm;

        private float _topspace_pm;

        private float _ascent_pm;

        private float _descent_pm;

        private float _linegap_pm;

        private WordList_gm _wordlist_pm;

        private WordInfoList_gm _wordInfoList_pm;

        private float _linewidth_pm;

        private float _wordwidth_pm;

        private int _spaces_pm;

        private bool _decorated_pm;

        private bool _firstline_pm;

        /// <summary>
        /// One instance is reused across lines: Initialize_gm clears both lists and all
        /// measurements before each new line.
        /// </summary>
        internal LineInfo_gm()
        {
            _wordlist_pm = new WordList_gm();
            _wordInfoList_pm = new WordInfoList_gm();
        }

        internal float Indent_gm
        {
            get
            {
                return _indent_pm;
            }
            set
            {
                _indent_pm = value;
            }
        }

        internal WordUnit_gm this[int index_pm]
        {
            get
            {
                return _wordlist_pm[index_pm];
            }
        }

        internal TextAlignment Alignment_gm
        {
            get
            {
                return _align_pm;
            }
        }

        internal float LineSpace_gm
        {
            get
            {
                return _linespace_pm;
            }
        }

        internal bool FirstLine_gm
        {
            get
            {
                return _firstline_pm;
            }
        }

        internal float TopSpace_gm
        {
            get
            {
                return _topspace_pm;
            }
        }

        internal float Ascent_gm
        {
            get
            {
                return _ascent_pm;
            }
        }

        internal float Descent_gm
        {
            get
            {
                return _descent_pm;
            }
        }

        /// <summary>
        /// The baseline sits at the line's largest ascent, measured down from the top of the line.
        /// </summary>
        internal float Baseline_gm
        {
            get
            {
                return _ascent_pm;
            }
        }

        /// <summary>
        /// Height is the tallest ascent, the deepest descent and the largest line gap found among
        /// the line's words, so mixed font sizes take the maximum of each.
        /// </summary>
        internal float Height_gm
        {
            get
            {
                return _ascent_pm + _descent_pm + _linegap_pm;
            }
        }

        internal int Size_gm
        {
            get
            {
                return _wordInfoList_pm.Size_gm;
            }
        }

        internal WordList_gm WordList_gm
        {
            get
            {
                return _wordlist_pm;
            }
        }

        internal float Width_gm
        {
            get
            {
                return _linewidth_pm;
            }
        }

        internal float WordWidth_gm
        {
            get
            {
                return _wordwidth_pm;
            }
        }

        internal float SpaceCount_gm
        {
            get
            {
                return _spaces_pm;
            }
        }

        internal bool Decorated_gm
        {
            get
            {
                return _decorated_pm;
            }
        }

        /// <summary>
        /// Metrics start at zero and only grow through AddWord_gm; linewidth_pm is the space
        /// available, and the alignment uses the gap between it and the summed word width.
        /// </summary>
        internal void Initialize_gm(float indent_pm, float linewidth_pm,
                                TextAlignment align_pm, float linespace_pm,
                                float topspace_pm, bool firstline_pm)
        {
            _align_pm = align_pm;
            _ascent_pm = 0;
            _linespace_pm = linespace_pm;
            _descent_pm = 0;
            _indent_pm = indent_pm;
            _linegap_pm = 0;
            _linewidth_pm = linewidth_pm;
            _spaces_pm = 0;
            _topspace_pm = topspace_pm;
            _firstline_pm = firstline_pm;
            _wordInfoList_pm.Clear_gm();
            _wordlist_pm.Clear_gm();
            _wordwidth_pm = 0;
            _decorated_pm = false;
        }

        /// <summary>
        /// Trims the line's edge spaces according to alignment and direction, adjusts the indent or
        /// spacing, and then turns the measured words into WordUnit_gm entries in the word list. It
        /// should run once per filled line, because it appends to that list.
        /// </summary>
        internal static void Flush_gm(LineInfo_gm lineInfo_pm, bool lastline_pm, bool rightToleft_pm)
        {
            WordInfo_gm wordInfo;
            WordInfoList_gm wordInfoList = lineInfo_pm._wordInfoList_pm;

            switch (lineInfo_pm.Alignment_gm)
            {
                case TextAlignment.Left:
                    {
                        // Left-to-right text drops a leading space except on the first line, where
                        // it is kept; right-to-left text drops the trailing space instead.
                        if (!rightToleft_pm)//left to right
                        {
                            if (!lineInfo_pm.FirstLine_gm)
                            {
                                TrimLeft_pm(lineInfo_pm);
                            }
                        }
                        else
                        {
                            TrimRight_pm(lineInfo_pm);
                        }
                        break;
                    }
                case TextAlignment.Justify:
                    {
                        // The last line of a justified paragraph is not stretched. For
                        // right-to-left text, it is pushed right by the slack; for example, width
                        // 100 with words 80 adds 20 to the indent.
                        if (lastline_pm)
                        {
                            if (!rightToleft_pm)//left to right
                            {
                                if (!lineInfo_pm.FirstLine_gm)
                                {
                                    TrimLeft_pm(lineInfo_pm);
                                }
                            }
                            else
                            {
                                TrimRight_pm(lineInfo_pm);
                                lineInfo_pm.Indent_gm += lineInfo_pm.Width_gm - lineInfo_pm.WordWidth_gm;
                            }
                        }
                        else
                        {
                            if (!lineInfo_pm.FirstLine_gm)
                            {
                                TrimLeft_pm(lineInfo_pm);
                            }
                            // Both edge spaces are removed so only interior spaces share the
                            // slack. For example, width 200, words 170 and 3 spaces give each
                            // space 10 extra, and the word width becomes 200.
                            TrimRight_pm(lineInfo_pm);
                            // With no interior spaces, this division gives infinity or NaN, but
                            // the value is never applied, because no remaining word is a space.
                            float extra = (lineInfo_pm.Width_gm - lineInfo_pm.WordWidth_gm)
                                    / lineInfo_pm.SpaceCount_gm;
                            for (int i = 0; i < wordInfoList.Size_gm; i++)
                            {
                                wordInfo = wordInfoList[i];
                                if (wordInfo.IsSpace_gm)
                                {
                                    wordInfo.ExtraWidth_gm = extra;
                                    lineInfo_pm._wordwidth_pm += extra;
                                    // Justified lines keep each space as its own Space_gm entry
                                    // carrying its widened width; words are not merged with their
                                    // neighbours in this branch.
                                    lineInfo_pm._wordlist_pm.Add_gm(new Space_gm(wordInfo.InputInfo_gm,
                                        wordInfo.Width_gm));
                                }
                                else
                                {
                                    CharInfoList_gm charInfoList = wordInfo.CharInfos_gm;
                                    Word_gm wd = new Word_gm(charInfoList[0].Index_gm, wordInfo.InputInfo_gm);
                                    wd.Width_gm = wordInfo.Width_gm;
                                    // Count is the span of source indexes from the first to the
                                    // last character; characters at 10 through 14 give 5.
                                    wd.Count_gm = charInfoList[charInfoList.Size_gm - 1].Index_gm
                                            - charInfoList[0].Index_gm + 1;
                                    lineInfo_pm._wordlist_pm.Add_gm(wd);
                                }
                            }
                            // Returning here skips the merging loop below, which would otherwise
                            // add every word to the list a second time.
                            return;
                        }
                        break;
                    }
                case TextAlignment.Right:
                    {
                        if (!rightToleft_pm)//left to right
                        {
                            TrimRight_pm(lineInfo_pm);
                        }
                        else
                        {
                            if (!lineInfo_pm.FirstLine_gm)
                            {
                                TrimLeft_pm(lineInfo_pm);
                            }
                        }
                        // Right alignment shifts the line by the whole slack; width 200 with words
                        // 150 moves it 50.
                        lineInfo_pm._indent_pm += lineInfo_pm.Width_gm - lineInfo_pm.WordWidth_gm;
                        break;
                    }
                case TextAlignment.Center:
                    {
                        if (!lineInfo_pm.FirstLine_gm)
                        {
                            TrimLeft_pm(lineInfo_pm);
                        }
                        TrimRight_pm(lineInfo_pm);
                        // Centering shifts by half the slack; width 200 with words 150 moves it
                        // 25.
                        lineInfo_pm._indent_pm += (lineInfo_pm.Width_gm - lineInfo_pm.WordWidth_gm) / 2;
                        break;
                    }
            }

            WordList_gm wordlist = lineInfo_pm._wordlist_pm;
            for (int i = 0; i < wordInfoList.Size_gm; i++)
            {
                wordInfo = wordInfoList[i];
                // Consecutive words from the same input, including spaces, are merged into one
                // Word_gm by adding widths and extending the character count. A new Word_gm starts
                // whenever the input changes.
                if (wordlist.Size_gm > 0)
                {
                    WordUnit_gm lastWord = wordlist[wordlist.Size_gm - 1];
                    // The casts force a reference comparison, so only the same InputInfo_gm
                    // instance merges, even if an == operator were defined for it.
                    if ((object)lastWord.Input_gm == (object)wordInfo.InputInfo_gm)
                    {

                        // AddWord_gm rejects words without characters, so the first and last
                        // CharInfo entries used here always exist.
                        CharInfoList_gm charInfoList = wordInfo.CharInfos_gm;
                        lastWord.Width_gm += wordInfo.Width_gm;
                        lastWord.Count_gm += charInfoList[charInfoList.Size_gm - 1].Index_gm
                                - charInfoList[0].Index_gm + 1;
                    }
                    else
                    {
                        CharInfoList_gm charInfoList = wordInfo.CharInfos_gm;
                        Word_gm last = new Word_gm(charInfoList[0].Index_gm, wordInfo.InputInfo_gm);
                        last.Width_gm = wordInfo.Width_gm;
                        last.Count_gm = charInfoList[charInfoList.Size_gm - 1].Index_gm
                                - last.Index_gm + 1;
                        lineInfo_pm._wordlist_pm.Add_gm(last);
                    }
                }
                else
                {
                    CharInfoList_gm charInfoList = wordInfo.CharInfos_gm;
                    Word_gm last = new Word_gm(charInfoList[0].Index_gm, wordInfo.InputInfo_gm);
                    last.Width_gm = wordInfo.Width_gm;
                    last.Count_gm = charInfoList[charInfoList.Size_gm - 1].Index_gm
                            - last.Index_gm + 1;
                    lineInfo_pm._wordlist_pm.Add_gm(last);
                }
            }
        }

        /// <summary>
        /// Only one leading space is removed, and the space count and word width drop with it so
        /// later slack calculations stay consistent.
        /// </summary>
        private static void TrimLeft_pm(LineInfo_gm lineInfo_pm)
        {
            if (lineInfo_pm._wordInfoList_pm.Size_gm > 0
                    && lineInfo_pm._wordInfoList_pm[0].IsSpace_gm)
            {
                lineInfo_pm._spaces_pm--;
                lineInfo_pm._wordwidth_pm -= lineInfo_pm._wordInfoList_pm[0].Width_gm;
                lineInfo_pm._wordInfoList_pm.RemoveAt_gm(0);
            }
        }

        /// <summary>
        /// Removes just one trailing space and keeps the space count and word width in step, the
        /// same way TrimLeft_pm does at the front.
        /// </summary>
        private static void TrimRight_pm(LineInfo_gm lineInfo_pm)
        {
            int size_pm = lineInfo_pm._wordInfoList_pm.Size_gm;
            if (size_pm > 0
                    && lineInfo_pm._wordInfoList_pm[size_pm - 1].IsSpace_gm)
            {
                int l = size_pm - 1;
                lineInfo_pm._spaces_pm--;
                lineInfo_pm._wordwidth_pm -= lineInfo_pm._wordInfoList_pm[l].Width_gm;
                lineInfo_pm._wordInfoList_pm.RemoveAt_gm(l);
            }
        }

        internal void AddWord_gm(WordInfo_gm wordInfo_pm)
        {
            // Null or empty words are skipped. Every other word adds its width, counts if it is a
            // space, and can raise the line's ascent, descent and line gap.
            if (wordInfo_pm != null && !wordInfo_pm.IsNull_gm)
            {
                if (wordInfo_pm.IsSpace_gm)
                {
                    _spaces_pm++;
                }
                _wordwidth_pm += wordInfo_pm.Width_gm;
                if (_ascent_pm < wordInfo_pm.Ascent_gm)
                {
                    _ascent_pm = wordInfo_pm.Ascent_gm;
                }
                if (_descent_pm < wordInfo_pm.Descent_gm)
                {
                    _descent_pm = wordInfo_pm.Descent_gm;
                }
                if (_linegap_pm < wordInfo_pm.LineGap_gm)
                {
                    _linegap_pm = wordInfo_pm.LineGap_gm;
                }
                if (!_decorated_pm && wordInfo_pm.Decorated_gm)
                {
                    _decorated_pm = true;
                }
                _wordInfoList_pm.Add_gm(wordInfo_pm);
            }
        }

        /// <summary>
        /// Overwrites the line metrics with the style font's values, with the descent as a positive
        /// size; later AddWord_gm calls only raise them further.
        /// </summary>
        internal void SetDefault(Graphics.StyleBase style_pm)
        {
            PDFFont font = style_pm.Font;
            float fontSize = style_pm.FontSize;
            _ascent_pm = font.GetAscent(fontSize);
            _descent_pm = Math.Abs(font.GetDescent(fontSize));
            _linegap_pm = font.GetLineGap(fontSize);
        }
    }
    #endregion Text Line
}
