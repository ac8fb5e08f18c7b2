/*
 * Defines five platform identifiers; members take default integer values zero through four in
 * declaration order.
 */
namespace UserData
{
    public enum SocialPlatformId
    {
        facebook,
        twitter,
        weibo,
        mywarner,
        email
    }
}
