/*
 * Looks up a host name once at construction and keeps its IPv4 and IPv6 addresses in two separate
 * entries. It then renders them as text by index and tests given strings against them. If either
 * lookup or preparation throws, both entries are set to null, so the address methods return null
 * and both Contains methods return false.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace DatabaseLibrary {

    /// <summary>
    /// This class is used to find out about local IP addresses that may be used externally.
    /// </summary>
    public class Resolver
    {
        IPHostEntry ipheV4, ipheV6;


        //--Constructors - Desc: used before any Domain Name Resolution-----------

        //Public constructor No params. you know what it does
        public Resolver() : this(Dns.GetHostName()) { }

        //Public constructor with string param = sHostName
        public Resolver(string hostName)
        {
            try
            {
                // Each preparation is given the result of its own lookup, because both replace the
                // AddressList of the entry they receive.
                Prepare_V4(Dns.GetHostEntry(hostName));
                Prepare_V6(Dns.GetHostEntry(hostName));
            }
            catch
            {
                ipheV4 = null;
                ipheV6 = null;
            }
        }


        //--Name-space based functions - Desc: Used in Resolving with Namespaces---

        private void Prepare_V4(IPHostEntry ipheX)
        {
            List<IPAddress> li = new List<IPAddress>();

            // Only InterNetwork addresses are kept, in lookup order, so index 0 here is the first
            // IPv4 address even if IPv6 addresses came before it.
            foreach (IPAddress ip in ipheX.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                    li.Add(ip);
            }

            IPAddress[] j = new IPAddress[li.Count];
            li.CopyTo(j);

            ipheV4 = ipheX;
            ipheV4.AddressList = j;
        }

        private void Prepare_V6(IPHostEntry ipheX)
        {
            List<IPAddress> li = new List<IPAddress>();

            foreach (IPAddress ip in ipheX.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                    li.Add(ip);
            }

            IPAddress[] j = new IPAddress[li.Count];
            li.CopyTo(j);

            ipheV6 = ipheX;
            ipheV6.AddressList = j;
        }

        public string DottetAddress(int idx)
        {
            if (ipheV4 != null && idx >= 0 && idx < ipheV4.AddressList.Length)
            {
                // Each byte is written in decimal after a dot, and the first dot is removed at the
                // end, giving the four-part dotted form without leading zeros.
                StringBuilder sb = new StringBuilder(15);///max 15(12 + 3);

                foreach (byte b in ipheV4.AddressList[idx].GetAddressBytes())
                {
                    sb.Append('.');
                    sb.Append(b);
                }
                return sb.Remove(0, 1).ToString();
            }

            return null;
        }

        public string DottetAddressIPv6(int idx)
        {
            if (ipheV6 != null && idx >= 0 && idx < ipheV6.AddressList.Length)
            {
                StringBuilder sb = new StringBuilder(39);

                // Bytes are paired into 16-bit groups. With i at 1, the byte is shifted into the
                // high half and a colon is written. With i at 0, the low byte is added and the
                // group is written as four upper-case hex digits. A 16-byte address therefore
                // gives eight full groups, with no :: compression.
                int i = 1;
                long j = 0;
                foreach (byte b in ipheV6.AddressList[idx].GetAddressBytes())
                {
                    j += (long)b << i * 8;
                    if (i == 1)
                    {
                        sb.Append(':');
                        i--;
                    }
                    else
                    {
                        sb.Append(j.ToString("X4"));
                        j = 0;
                        i = 1;
                    }
                }
                return sb.Remove(0, 1).ToString();
            }

            return null;
        }

        public bool Contains(params string[] sl)
        {
            if (ipheV4 == null)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < ipheV4.AddressList.Length; ++i)
                {
                    // Matching is exact string equality against the dotted form; an empty argument
                    // list returns false.
                    string sip = DottetAddress(i);
                    foreach (string s in sl)
                    {
                        if (s == sip)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool ContainsIPv6(params string[] sl)
        {
            if (ipheV6 == null)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < ipheV6.AddressList.Length; ++i)
                {
                    string sip = DottetAddressIPv6(i);
                    foreach (string s in sl)
                    {
                        // Case is ignored, but the string must use the full eight-group form from
                        // DottetAddressIPv6, so a compressed form containing :: never matches.
                        if (string.Compare(s, sip, true) == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }



    }
}
