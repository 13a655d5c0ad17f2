/*
 * Opens a SQL Server symmetric key on each connection EF Core opens asynchronously, so later
 * statements on that session can use it, and sends a matching CLOSE when the connection closes.
 * Both commands build their text from the two readonly fields below.
 */
using System;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace Lorrerex.Iras.Infrastructure.Persistence.Interceptors
{
    public class SymmetricKeyInterceptor : DbConnectionInterceptor
    {
        public override Task ConnectionClosedAsync(DbConnection connection,

           ConnectionEndEventData eventData)
        {
            using DbCommand command = connection.CreateCommand();
            command.CommandText = $"CLOSE SYMMETRIC KEY {_keyName};";
            command.ExecuteNonQueryAsync();
            return base.ConnectionClosedAsync(connection, eventData);
        }


        /// <summary>
        /// The key is opened before calling base, so it is in session scope before EF runs queries
        /// on this connection.
        /// </summary>
        public override async Task ConnectionOpenedAsync(DbConnection connection,

          ConnectionEndEventData eventData,
          CancellationToken cancellationToken = new CancellationToken())
        {
            using DbCommand command = connection.CreateCommand();
            command.CommandText = $"OPEN SYMMETRIC KEY {_keyName} DECRYPTION BY PASSWORD = '{_keyPassword}';";
            await command.ExecuteNonQueryAsync(cancellationToken);
            await base.ConnectionOpenedAsync(connection, eventData, cancellationToken);
        }


        /// <summary>
        /// Shared by the OPEN and CLOSE commands, so both act on the same database key.
        /// </summary>
        private readonly string _keyName = "SymmetricKey1";

        private readonly string _keyPassword = "<symmetric-key-password>";
    }
}
