/*
 * Holds a licensee's contact details as nine settable strings. The constructor chains to this() so
 * every auto-property backing field is assigned before the body sets them.
 */
namespace Dravotro.Common.Licensing
{
    // contact info
    public struct ContactInfo
    {
        /// <summary>
        /// Parameter order differs from property declaration order. Company is the second argument,
        /// so positional callers pass name, company, then address.
        /// </summary>
        public ContactInfo(string name, string company, string addr, string city, string zip, string country, string email, string phone, string remarks)
            : this()
        {
            Name = name;
            Company = company;
            Address = addr;
            City = city;
            ZipCode = zip;
            Country = country;
            Email = email;
            PhoneNumber = phone;
            Remarks = remarks;
        }

        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string Company { get; set; }
        public string Remarks { get; set; }
    }
}
