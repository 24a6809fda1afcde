/*
 * Signup request body whose field names are sent as JSON keys; accepted_terms defaults to true.
 */
namespace Branerex.Model.Net.Requests
{
  internal class CreateUserDTO
  {
    public string email;
    public string password;
    public string vid;
    public string coupon;
    public bool accepted_terms = true;
  }
}
