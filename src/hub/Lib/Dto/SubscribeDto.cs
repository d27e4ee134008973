/*
 * A plain value carrying a subscriber's phone number, stored as a long, and an email address.
 */
namespace selbevia.hub.Lib.Dto
{
    public struct SubscribeDto
    {
        public long phoneNumber;
        public string email;
    }
}
