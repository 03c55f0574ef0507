using AllaNix.ItemsData;
using SQLite;

namespace AllaNix.DataBase
{
    /// <summary>
    /// The device's local store: the server's users, tables and venues, and the stock-count rows.
    /// </summary>
    public class Database
    {
        readonly SQLiteConnection connection;

        public Database(string path)
        {
            connection = new SQLiteConnection(path);
            connection.CreateTable<UsersItems>();
            connection.CreateTable<TablesItems>();
            connection.CreateTable<ObjectItems>();
            connection.CreateTable<Operations>();
        }

        /// <summary>
        /// Empties the reference data; documents stay, so their numbering goes on.
        /// </summary>
        public void ClearDataBase()
        {
            connection.DeleteAll<UsersItems>();
            connection.DeleteAll<TablesItems>();
            connection.DeleteAll<ObjectItems>();
        }

        public void WriteAll(AllInfo allInfo)
        {
            connection.InsertAll(allInfo.UserDict ?? new List<UsersItems>());
            connection.InsertAll(allInfo.TableDict ?? new List<TablesItems>());
            connection.InsertAll(allInfo.ObjectDict ?? new List<ObjectItems>());
        }

        public UsersItems GetUser(int id) => connection.Find<UsersItems>(id);

        public int GetMaxDocNumber(int operType, int objectId) =>
            connection.ExecuteScalar<int>("SELECT IFNULL(MAX(DocNumber), 0) FROM Operations WHERE OperType = ? AND ObjectID = ?", operType, objectId);

        /// <summary>
        /// A new row (ID 0) is inserted and takes its own ID; a stored one is updated.
        /// </summary>
        public void SaveOperation(Operations operation)
        {
            if (operation.ID == 0)
                connection.Insert(operation);
            else
                connection.Update(operation);
        }

        public void DeleteItemOperations(int docNumber, int objectId, int operType) =>
            connection.Execute("DELETE FROM Operations WHERE DocNumber = ? AND ObjectID = ? AND OperType = ?", docNumber, objectId, operType);
    }
}
