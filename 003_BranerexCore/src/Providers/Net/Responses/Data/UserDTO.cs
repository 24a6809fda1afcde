/*
 * User record as received. Dates are DateTime values, and jt_toggle is a nullable bool that starts
 * as null, so a missing value can be told apart from false.
 */
using System;

namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class UserDTO
    {
        public string id;
        public string email;
        public string country;
        public DateTime email_confirmation_date;
        public string status;
        public int total_devices;
        public bool email_confirmed;
        public string referral_code;
        public DateTime created_at;
        public string registration_ip;
        public bool? jt_toggle = null;
    }
}
