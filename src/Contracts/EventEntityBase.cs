using SQLite;

namespace Drevo.Contracts
{
    /// <summary>
    /// Base of a person's event row: its own key and the person it belongs to.
    /// </summary>
    public abstract class EventEntityBase
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int Person_id { get; set; }
    }
}
