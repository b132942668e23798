/*
 * Computes 16-bit check values for frames in two styles: a table-driven, bit-reflected FCS and
 * MSB-first CRC-CCITT with a choice of start value. The FCS table is built lazily the first time
 * it is needed, and FCSGenerate and TryFCS16 run their data through it.
 */
using System;
using System.Collections.Generic;

namespace DTU.Common
{
    public static class CRC16
    {
        /// <summary>
        /// The reflected form of polynomial 0x1021, used by the table builder.
        /// </summary>
        private const ushort P = 0x8408;
        private const ushort PPPINITFCS16 = 0xFFFF;   /* Initial FCS value */
        /// <summary>
        /// Running the FCS over data followed by its complemented FCS, stored low byte first,
        /// always ends in this constant.
        /// </summary>
        private const ushort PPPGOODFCS16 = 0xF0B8;    /* Good final FCS value */
        private static ushort[] msFCSTable = new ushort[0];

        /// <summary>
        /// Generate FCS(verify sum).
        /// </summary>
        public static ushort FCSGenerate(IEnumerable<byte> pBytes, int pStartIndex, int pLength)
        {
            List<byte> lByteArray = new List<byte>();
            lByteArray.AddRange(pBytes);
            // Copies the input and then drops pStartIndex leading bytes, so pLength counts from
            // pStartIndex and must fit in what remains.
            lByteArray.RemoveRange(0, pStartIndex);
            ushort lFCS = PPPFCS16(PPPINITFCS16, lByteArray.ToArray(), pLength);
            return (ushort)(lFCS ^ 0xFFFF);
        }

        public static void TryFCS16(byte[] pCP, int pLength)
        {
            //Initialization check
            ushort lFCS = PPPFCS16(PPPINITFCS16, pCP, pLength);
            //Complement
            lFCS ^= 0xFFFF;
            //Store Check Bit
            pCP[pLength] = Convert.ToByte(lFCS & 0xFF);
            // The low byte goes first, at pLength, so pCP needs room for two bytes past the data.
            pCP[pLength + 1] = Convert.ToByte(lFCS >> 8 & 0xFF);

            // Re-running the FCS over data plus the stored check bytes checks them against the
            // good-FCS residue.
            lFCS = PPPFCS16(PPPINITFCS16, pCP, pLength + 2);
            if (lFCS == PPPGOODFCS16)
            {
                Console.WriteLine(@"Good FCS");
            }
        }

        /// <summary>
        /// Generate Fcs Table
        /// </summary>
        private static void FCS16Table()
        {
            msFCSTable = new ushort[256];
            for (int i = 0; i < 256; i++)
            {
                int lTemp = i;
                for (int j = 8; j > 0; j--)
                {
                    // Shifts right eight times and XORs with P whenever the dropped bit is 1; this
                    // gives the FCS change for one byte value.
                    lTemp = Convert.ToBoolean(lTemp & 1) ? (lTemp >> 1) ^ P : (lTemp >> 1);
                }
                msFCSTable[i] = Convert.ToUInt16((lTemp) & 0xFFff);
            }
        }

        private static ushort PPPFCS16(ushort pFCS, IList<byte> pBytes, int pLength)
        {
            // The table is built on first use and kept in the static field for every later call.
            if (msFCSTable.Length == 0) FCS16Table();

            int lP = 0;
            while ((pLength--) > 0)
            {
                // Indexes the table with the low byte of the running FCS XOR the data byte, then
                // folds in the FCS shifted right by 8.
                pFCS = (ushort)((pFCS >> 8) ^ msFCSTable[((pFCS ^ pBytes[lP++]) & 0xff)]);
            }
            return pFCS;
        }

        public static ushort CRC16CCITT(byte[] bytes, int startIndex, int len)
        {
            ushort crc = 0xFFFF;

            while (--len >= 0)
            {
                // Processes bits from the most significant end with polynomial 0x1021, a start
                // value of 0xFFFF and no final XOR.
                crc ^= (ushort)(bytes[startIndex++] << 8);
                for (int i = 0; i < 8; i++)
                    if ((crc & 0x8000) > 0)
                        crc = (ushort)((crc << 1) ^ 0x1021);
                    else
                        crc <<= 1;
            }
            return crc;
        }

        public static ushort CRC16Update(byte[] bytes, int startIndex, int len)
        {
            // Same loop as CRC16CCITT but starting from 0, so both give the same result only for
            // inputs whose running value matches.
            ushort retval = 0;

            while (--len >= 0)
            {
                retval ^= (ushort)(bytes[startIndex++] << 8);
                for (var i = 0; i < 8; i++)
                    if ((retval & 0x8000) > 0)
                        retval = (ushort)((retval << 1) ^ 0x1021);
                    else
                        retval <<= 1;


            }
            return retval;
        }

    }
}
