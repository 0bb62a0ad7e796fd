/*
 * Produces a stream of bits from a shift register. Each GetNextBit returns the lowest bit of the
 * register value, shifts the value right by one and fills the register's top bit (bit size-1) from
 * the parity of the bits the feedback mask selects. A constructor sets the size, value and mask
 * once; the mask's bit count is computed there and reused on every shift. A BitArray can be stored
 * and read through Bits, but the shifting does not use it.
 */
using System;
using System.Collections;


namespace CiphersLibrary
{
	public class LinearFeedbackShiftRegister
	{
		[Flags]
		public enum Bit:ulong
		{
			Bit00,
		};

		[Flags]
		public enum Bits2:ulong
		{
			Bit00,
			Bit01,
		};

		[Flags]
		public enum Bits4:ulong
		{
			Bit00,
			Bit01,
			Bit02,
			Bit03,
		};

		[Flags]
		public enum Bits8:ulong
		{
			Bit00,
			Bit01,
			Bit02,
			Bit03,
			Bit04,
			Bit05,
			Bit06,
			Bit07,
		};

		[Flags]
		public enum Bits16:ulong
		{
			Bit00,
			Bit01,
			Bit02,
			Bit03,
			Bit04,
			Bit05,
			Bit06,
			Bit07,
			Bit08,
			Bit09,
			Bit10,
			Bit11,
			Bit12,
			Bit13,
			Bit14,
			Bit15
		};

		[Flags]
		public enum Bits32:ulong
		{
			Bit00,
			Bit01,
			Bit02,
			Bit03,
			Bit04,
			Bit05,
			Bit06,
			Bit07,
			Bit08,
			Bit09,
			Bit10,
			Bit11,
			Bit12,
			Bit13,
			Bit14,
			Bit15,
			Bit16,
			Bit17,
			Bit18,
			Bit19,
			Bit20,
			Bit21,
			Bit22,
			Bit23,
			Bit24,
			Bit25,
			Bit26,
			Bit27,
			Bit28,
			Bit29,
			Bit30,
			Bit31
		};

		[Flags]
		public enum Bits64:ulong
		{
			Bit00,
			Bit01,
			Bit02,
			Bit03,
			Bit04,
			Bit05,
			Bit06,
			Bit07,
			Bit08,
			Bit09,
			Bit10,
			Bit11,
			Bit12,
			Bit13,
			Bit14,
			Bit15,
			Bit16,
			Bit17,
			Bit18,
			Bit19,
			Bit20,
			Bit21,
			Bit22,
			Bit23,
			Bit24,
			Bit25,
			Bit26,
			Bit27,
			Bit28,
			Bit29,
			Bit30,
			Bit31,
			Bit32,
			Bit33,
			Bit34,
			Bit35,
			Bit36,
			Bit37,
			Bit38,
			Bit39,
			Bit40,
			Bit41,
			Bit42,
			Bit43,
			Bit44,
			Bit45,
			Bit46,
			Bit47,
			Bit48,
			Bit49,
			Bit50,
			Bit51,
			Bit52,
			Bit53,
			Bit54,
			Bit55,
			Bit56,
			Bit57,
			Bit58,
			Bit59,
			Bit60,
			Bit61,
			Bit62,
			Bit63,
			};

		private BitArray m_bitArray;

		private long	m_RegisterValue;
		private long	m_FeedbackMask;
		private int		m_FeedbackMaskSetBitCount;

		private int m_RegisterSize;

		public BitArray Bits
		{
			get {return m_bitArray;}
		}

		public long RegisterValue
		{
			get{return m_RegisterValue;}
		}

		public long FeedbackMask
		{
			get{return m_FeedbackMask;}
		}

		public LinearFeedbackShiftRegister(int size,long register,long feedback)
		{
			
			m_RegisterSize = size;
			m_RegisterValue = register;
			m_FeedbackMask = feedback;

			// Counted once here because shiftRegister needs its parity on every shift.
			m_FeedbackMaskSetBitCount = bitCount(feedback);
			
			// Rejects a mask with any bit at or above the register size: with size 4, mask 0x10
			// shifted right by 4 leaves 1 and throws, while 0xF leaves 0 and passes.
			if((m_FeedbackMask >> m_RegisterSize) != 0)
				throw new System.ApplicationException("Feedback mask cannot be larger than register size ");


			m_bitArray = new BitArray(32,false);


		}
		
		public LinearFeedbackShiftRegister(string register,int registerBase,string feedback,int feedbackBase)
		{
			
			
			// The size is the length of the value's binary form, so leading zeros are dropped:
			// "0101" in base 2 gives value 5, binary "101", size 3.
			m_RegisterSize = Convert.ToString(Convert.ToInt64(register,registerBase),2).Length;

			m_RegisterValue = Convert.ToInt64(register,registerBase);

			m_FeedbackMask = Convert.ToInt64(feedback,feedbackBase);

			m_FeedbackMaskSetBitCount = bitCount(m_FeedbackMask);


		}

		/// <summary>
		/// Stores only the BitArray; the register value, mask and size keep their default 0.
		/// </summary>
		public LinearFeedbackShiftRegister(BitArray ba)
		{
			m_bitArray = ba;			
		}




		public long GetNextBit()
		{
			// Reads the output bit before the shift, so the first call returns the lowest bit of
			// the starting value.
			long b = m_RegisterValue & 0x1;
			shiftRegister();
			return b;
		}
		
		private void shiftRegister()
		{
			m_RegisterValue = m_RegisterValue >> 1;
			
 			// The new top bit is the parity of the mask bits that are 0 in the shifted value,
 			// since an odd mask count flips the test. Example: size 4, value 1010, mask 0011
 			// (count 2): the call returns 0, the shift gives 0101, 0101 & 0011 = 0001 has one bit,
 			// odd, so bit 3 is set, giving 1101.
 			if( m_FeedbackMaskSetBitCount % 2 ==0)
			{
				if((bitCount(m_RegisterValue & m_FeedbackMask) % 2)!=0)
				{	
					// OR sets bit size-1, which the right shift has just cleared when the value
					// fits in size bits.
					m_RegisterValue = m_RegisterValue | (1L<<(m_RegisterSize-1));
				}
			}
			else
			{
				if(((bitCount(m_RegisterValue & m_FeedbackMask)) % 2) == 0)
				{
					m_RegisterValue = m_RegisterValue | (1L<<(m_RegisterSize-1));
				}
			}

		}
 

		private int bitCount32(long u)
		{
			long t = u-((u>>1)&033333333333)-((u>>2)&011111111111);
			return (int) (((t+(t>>3))&030707070707)%63);
		}

		private int bitCount(long u)
		{
			int count=0;
			// Each pass clears the lowest set bit, so the loop runs once per set bit: 1011 becomes
			// 1010, then 1000, then 0, giving 3.
			for(; u!=0; u&=u-1)
			{
				count++;
			}
			return(count);
		}
	
	}
}
