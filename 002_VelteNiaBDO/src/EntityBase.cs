/*
 * Abstract base giving entities an overridable nullable identifier and concurrency token.
 */
namespace VelteNia.BDO
{
    public abstract class EntityBase
    {
        public abstract int? Id { get; set; }
        public abstract byte[] Concurrency { get; set; }
    }
}
