/*
 * Carries an affine key, a multiplier and a shift, alongside the text, block size and padding
 * inherited from CipherData; AffineCipher reads the key from it and writes its result back into
 * it. Each constructor forwards the text arguments and any callback to the matching base
 * constructor, then stores the key.
 */
using System.Threading;

namespace CiphersLibrary
{
    /// <summary>
    /// used for storing affine cipher encrypt and decrypt data
    /// </summary>
    public class AffineCipherData : CipherData
    {
        #region "Members"



        private int m_shift;
        private int m_multiplier;

        /// <summary>
        /// Held for callers that queue a run on a thread; nothing in this class reads it.
        /// </summary>
        private System.Threading.WaitCallback m_waitCallback;

        #endregion

        #region "Properties"

        public int AffineShift
        {
            get { return m_shift; }
            set { m_shift = value; }
        }

        /// <summary>
        /// Any int is accepted, since AffineCipher reduces the products modulo 26 into the range
        /// 0..25.
        /// </summary>
        public int AffineMultiplier
        {
            get { return m_multiplier; }
            set { m_multiplier = value; }
        }

        public System.Threading.WaitCallback ThreadTarget
        {
            get { return m_waitCallback; }
            set { m_waitCallback = value; }
        }
        #endregion

        #region "Constructors"

        /// <summary>
        /// The single-text form lets the base decide from the direction whether s is plaintext or
        /// ciphertext.
        /// </summary>
        public AffineCipherData(CipherDataDirection cd, string s, int blocks, bool pad,
                        int multiplier, int shift)
            :
                base(cd, s, blocks, pad)
        {
            m_multiplier = multiplier;
            m_shift = shift;

        }

        /// <summary>
        /// The two-text form stores both strings as given, whatever the direction.
        /// </summary>
        public AffineCipherData(CipherDataDirection cd, string pt, string ct, int blocks, bool pad,
                        int multiplier, int shift)
            :
                base(cd, pt, ct, blocks, pad)
        {
            m_multiplier = multiplier;
            m_shift = shift;
        }

        public AffineCipherData(CipherDataDirection cd, string s, int blocks, bool pad,
                        int multiplier, int shift, UpdateCipher callback)
            :
                base(cd, s, blocks, pad, callback)
        {
            m_multiplier = multiplier;
            m_shift = shift;

        }

        public AffineCipherData(CipherDataDirection cd, string pt, string ct, int blocks, bool pad,
                        int multiplier, int shift, UpdateCipher callback)
            :
                base(cd, pt, ct, blocks, pad, callback)
        {
            m_multiplier = multiplier;
            m_shift = shift;
        }

        #endregion

    }
}
