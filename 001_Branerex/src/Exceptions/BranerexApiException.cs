/*
 * API error that carries a numeric type code and a title, with the details text stored as the
 * exception Message.
 */
namespace Branerex.Exceptions
{
    internal class BranerexApiException : BranerexException
    {
        private readonly int _type;
        private readonly string _title;

        public int Type => _type;
        public string Title => _title;

        public BranerexApiException(int type, string title, string details) 
            : base(details)
        {
            _type = type;
            _title = title;
        }
    }
}
