using System;
using System.Text;
using System.Collections.Generic;
using System.Net;

namespace com.daltenor.util.platform
{
    /// <summary>
    /// This class holds IP and port information.
    /// </summary>
    /// @since 5.6
    /// @version $Revision: 57176 $
    public class ListenEndpoint
    {

        private String ipAddress;
        private short prefix;
        private int port;
        private bool secure;
        private bool ipv6;
        private Uri url;

        /// <summary>
        /// Creates a new holder instance.
        /// </summary>
        /// <param name="ipAddress">The IP address as String.</param>
        /// <param name="prefix">The prefix of the IP address (network mask).</param>
        /// <param name="port">The port.</param>
        /// <param name="secure">Bool flag if it is a secure instance.</param>
        public ListenEndpoint(String ipAddress, short prefix, int port, bool secure)
        {
            // IPv4 is tested first so an address is never classed as both; anything else throws
            // before any field is set.
            if (DaltenorIPUtils.isIPv4Address(ipAddress))
            {
                ipv6 = false;
            }
            else if (DaltenorIPUtils.isIPv6Address(ipAddress))
            {
                ipv6 = true;
            }
            else
            {
                throw new UriFormatException("It's not a valid ip address string (neither ipv4 nor ipv6).");
            }

            this.ipAddress = ipAddress;
            this.prefix = prefix;
            this.port = port;
            this.secure = secure;
            if (secure)
            {
                if (ipv6)
                {
                    // IPv6 literals need square brackets in a URI so their colons are not read as
                    // a port separator.
                    this.url = new Uri("https://[" + ipAddress + "]:" + port);
                }
                else
                {
                    this.url = new Uri("https://" + ipAddress + ":" + port);
                }
            }
            else
            {
                if (ipv6)
                {
                    this.url = new Uri("http://[" + ipAddress + "]:" + port);
                }
                else
                {
                    this.url = new Uri("http://" + ipAddress + ":" + port);
                }
            }
        }

        /// <summary>
        /// Returns the IP address.
        /// </summary>
        /// <returns>The IP address.</returns>
        public virtual String getIpAddress()
        {
            return this.ipAddress;
        }

        /// <summary>
        /// Calculates the network address from this endpoint based on the available prefix.
        /// </summary>
        /// <returns>The network address as String.</returns>
        public virtual String getNetworkAddress()
        {
            // Parsed again on each call; the prefix is used unchecked, so values past the address
            // width keep every byte.
            return DaltenorIPUtils.calculateNetworkAddress(IPAddress.Parse(ipAddress), prefix);
        }

        /// <summary>
        /// Returns the port.
        /// </summary>
        /// <returns>The port.</returns>
        public virtual int getPort()
        {
            return this.port;
        }

        /// <summary>
        /// Returns the prefix given for the network mask.
        /// </summary>
        /// <returns>The prefix 0-32 for IPv4 and 0-128 for IPv6.</returns>
        public virtual short getPrefix()
        {
            return this.prefix;
        }

        /// <summary>
        /// Checks if this is a secure port.
        /// </summary>
        /// <returns>true if it is a secure port. false otherwise.</returns>
        public virtual bool isSecure()
        {
            return secure;
        }

        /// <summary>
        /// Is this endpoint IPv6?
        /// </summary>
        /// <returns>true if it is a IPv6 endpoint. false otherwise.</returns>
        public virtual bool isIpv6()
        {
            return this.ipv6;
        }

        /// <summary>
        /// This is the URL version of the created endpoint in instance creation.
        /// It is created during instance creation to prevent time consuming
        /// Url parsing and ip resolving (in case of DNS address).
        /// May be used for implementations (e.g. MBean representation).
        /// </summary>
        public Uri toUrl()
        {
            return this.url;
        }

        public class ListenEndpointComparator : IComparer<ListenEndpoint>
        {

            /// <summary>
            /// Compares the given endpoints for sorting TreeSets/SortedMaps/SortedLists.
            /// </summary>
            /// <param name="o1">The first object - must not be null.</param>
            /// <param name="o2">The second object - must not be null.</param>
            /// <returns>(o1 &lt; o2): returns &lt; 0.<br>(o1 == o2): 0.<br>(o1 &gt; o2): &gt; 0.
            /// </returns>
            /// <exception cref="NullReferenceException">if o1 or o2 are null.</exception>
            public virtual int Compare(ListenEndpoint o1, ListenEndpoint o2)
            {
                if ((o1 == null) || (o2 == null))
                {
                    // Null arguments are rejected explicitly rather than sorted.
                    throw new NullReferenceException();
                }
                if (o1 == o2)
                {
                    return 0;
                }
            
                if (o1.isIpv6() && !o2.isIpv6())
                {
                    return 1;
                }
                if (!o1.isIpv6() && o2.isIpv6())
                {
                    return -1;
                }
                if (o1.isSecure() && !o2.isSecure())
                {
                    return 1;
                }
                if (!o1.isSecure() && o2.isSecure())
                {
                    return -1;
                }
                int retVal = String.CompareOrdinal(o1.getIpAddress(), o2.getIpAddress());
                if (retVal == 0)
                {
                    if (o1.getPort() < o2.getPort())
                    {
                        retVal = -1;
                    }
                    else if (o1.getPort() > o2.getPort())
                    {
                        retVal = 1;
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Checks the given object for equality of IP and port only.
        /// </summary>
        /// <param name="obj">The object to check.</param>
        /// <returns>true or false.</returns>
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (this == obj)
            {
                return true;
            }
            if (this.GetType() != obj.GetType())
            {
                return false;
            }
            // Equality follows ToString, so scheme, address text and prefix count as well as port;
            // two spellings of one IPv6 address differ.
            return ToString().Equals(obj.ToString());
        }

        public override int GetHashCode()
        {
            // Hash is taken from the same string as Equals so the two stay consistent.
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Returns a textual representation of a more or less unique identifier in a URI-style including protocol., IP and port.
        /// </summary>
        /// <returns>A String instance.</returns>
        public override String ToString()
        {
            StringBuilder b = new StringBuilder();
            if (secure)
            {
                b.Append("https");
            }
            else
            {
                b.Append("http");
            }
            b.Append("/");
            b.Append(this.ipAddress);
            b.Append("/");
            b.Append(this.prefix);
            b.Append("/");
            b.Append(this.port);
            return b.ToString();
        }
    }
}
