/*
 * Profile payload for the current user: besides email it carries country, status, device count,
 * confirmation, referral and creation details.
 */
using System;

namespace Branerex.Model.Net.Responses.Data
{
	internal class UserDTO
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
	}
}
