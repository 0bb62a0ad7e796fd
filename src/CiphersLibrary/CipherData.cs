/*
 * Holds the shared state of one cipher run: its direction, the plaintext and ciphertext, block
 * size, padding flag, a status with error message, and an optional update callback. A cipher class
 * reads its input text from this object and writes the output into the other text field, so one
 * object carries a run from request to result. Subclasses such as AffineCipherData add their keys
 * and reach these fields through the protected constructors.
 */
namespace CiphersLibrary
{
    /// <summary>
    /// Which way a cipher run goes; it decides whether the given text is plaintext or ciphertext.
    /// </summary>
    public enum CipherDataDirection
    {
        Encrypt,
        Decrypt
    }

    /// <summary>
    /// Where a cipher run stands, for callers that report on it.
    /// </summary>
    public enum CipherDataStatus
    {
        None,
        Complete,
        Error
    }

    /// <summary>
    /// The characters that a frequency analysis counts.
    /// </summary>
    public enum CipherDataCharacterSet
    {
        Alphabet,
        Alphanumeric
    }

    public class CipherData
    {
        #region "delegates"

        /// <summary>
        /// Signature of the callback a caller can supply to be handed the CipherData; it is only
        /// stored here, and constructors that take no callback leave it null.
        /// </summary>
        public delegate void UpdateCipher(CipherData cd);
        #endregion


        #region "Members"
        /// <summary>
        /// No constructor sets the status, so it starts as None, the enum's first member and
        /// default value.
        /// </summary>
        protected CipherDataStatus m_status;
        /// <summary>
        /// Stays null unless a caller sets it.
        /// </summary>
        protected string m_errorMessage;

        protected CipherDataDirection m_cipherDirection;

        protected string m_plaintext;
        protected string m_ciphertext;

        /// <summary>
        /// Stored as given with no range check.
        /// </summary>
        protected int m_blockSize;

        protected bool m_pad;

        protected CipherData.UpdateCipher m_updateCipher;


        #endregion

        #region "properties"
        public CipherDataStatus Status
        {
            get { return m_status; }
            set { m_status = value; }
        }

        public string ErrorMessage
        {
            get { return m_errorMessage; }
            set { m_errorMessage = value; }
        }


        public CipherDataDirection CipherDirection
        {
            get { return m_cipherDirection; }
            set { m_cipherDirection = value; }
        }

        public string Plaintext
        {
            get { return m_plaintext; }
            set { m_plaintext = value; }
        }

        public string Ciphertext
        {
            get { return m_ciphertext; }
            set { m_ciphertext = value; }
        }

        public int BlockSize
        {
            get { return m_blockSize; }
            set { m_blockSize = value; }
        }

        public bool Pad
        {
            get { return m_pad; }
            set { m_pad = value; }
        }

        public CipherData.UpdateCipher CallbackUpdateCipher
        {
            get { return m_updateCipher; }
            set { m_updateCipher = value; }
        }
        #endregion

        #region "Constructors"
        /// <summary>
        /// For subclasses that set the fields themselves.
        /// </summary>
        protected CipherData()
        {
        }

        /// <summary>
        /// For a run that carries no text of its own, such as one on files.
        /// </summary>
        protected CipherData(CipherDataDirection cd, int blocks, bool pad)
            : this(cd, null, blocks, pad)
        {
        }

        /// <summary>
        /// Nulls both texts first, then stores s in the field the direction names, so for Encrypt
        /// the ciphertext stays null until a cipher fills it, and for Decrypt the plaintext does.
        /// </summary>
        protected CipherData(CipherDataDirection cd, string s, int blocks, bool pad)
        {
            m_cipherDirection = cd;
            m_plaintext = null;
            m_ciphertext = null;

            m_blockSize = blocks;
            m_pad = pad;

            // A direction value outside the two named members matches no case and leaves both
            // texts null.
            switch (m_cipherDirection)
            {
                case CipherDataDirection.Encrypt:
                    m_plaintext = s;
                    break;
                case CipherDataDirection.Decrypt:
                    m_ciphertext = s;
                    break;
            }

        }

        /// <summary>
        /// Same routing as the constructor above, with the callback stored as well.
        /// </summary>
        protected CipherData(CipherDataDirection cd, string s, int blocks, bool pad, UpdateCipher callback)
        {
            m_cipherDirection = cd;
            m_plaintext = null;
            m_ciphertext = null;

            m_blockSize = blocks;
            m_pad = pad;

            m_updateCipher = callback;

            switch (m_cipherDirection)
            {
                case CipherDataDirection.Encrypt:
                    m_plaintext = s;
                    break;
                case CipherDataDirection.Decrypt:
                    m_ciphertext = s;
                    break;
            }
        }

        /// <summary>
        /// Both texts are stored as given regardless of direction, and the callback stays null.
        /// </summary>
        protected CipherData(CipherDataDirection cd, string pt, string ct, int blocks, bool pad)
        {
            m_cipherDirection = cd;
            m_plaintext = pt;
            m_ciphertext = ct;
            m_blockSize = blocks;
            m_pad = pad;
        }

        protected CipherData(CipherDataDirection cd, string pt, string ct, int blocks, bool pad, UpdateCipher callback)
        {
            m_cipherDirection = cd;
            m_plaintext = pt;
            m_ciphertext = ct;
            m_blockSize = blocks;
            m_pad = pad;
            m_updateCipher = callback;
        }

        #endregion

    }

}
