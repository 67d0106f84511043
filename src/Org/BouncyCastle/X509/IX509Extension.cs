/*
 * Exposes an X.509 object's extensions: OID sets split by criticality, and value lookup by OID as
 * either a string or a DerObjectIdentifier.
 */
namespace Org.BouncyCastle.X509
{
    public interface IX509Extension
    {
        Org.BouncyCastle.Utilities.Collections.ISet GetCriticalExtensionOids();
        Org.BouncyCastle.Utilities.Collections.ISet GetNonCriticalExtensionOids();
        /// <summary>
        /// This string overload is marked obsolete, so new callers should pass a
        /// DerObjectIdentifier instead.
        /// </summary>
        [System.Obsolete("Use version taking a DerObjectIdentifier instead")]
        Org.BouncyCastle.Asn1.Asn1OctetString GetExtensionValue(string oid);
        Org.BouncyCastle.Asn1.Asn1OctetString GetExtensionValue(Org.BouncyCastle.Asn1.DerObjectIdentifier oid);
    }
}
