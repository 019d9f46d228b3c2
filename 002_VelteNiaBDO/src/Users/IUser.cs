/*
 * Four read-write string properties identify a user and their CAE number.
 */
namespace VelteNia.BDO.Users
{
    public interface IUser
    {
        string UserId { set; get; }
        string CAENumber { set; get; }
        string FirstName { set; get; }
        string LastName { set; get; }
    }
}
