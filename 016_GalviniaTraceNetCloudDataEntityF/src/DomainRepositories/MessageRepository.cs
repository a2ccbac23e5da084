/*
 * Stores a message by running a parameterised INSERT on the current EF context's database instead
 * of adding a tracked entity. The statement runs as soon as Insert is called, with no SaveChanges
 * step. CreatedBy comes from the user provider, and CreatedDate is stamped with the current UTC
 * time.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using System;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Messages;
using Galvinia.TraceNetCloud.Domain.Repositories;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    public class MessageRepository : IMessageRepository
    {
        private readonly IEfContextProvider _contextProvider;
        private readonly IUserProvider _userProvider;

        public MessageRepository(IEfContextProvider contextProvider, IUserProvider userProvider)
        {
            _contextProvider = contextProvider;
            _userProvider = userProvider;
        }

        public void Insert(Message newMessage)
        {
            string sql = "INSERT INTO [dbo].[Message] ([ReceivedBy], [ReceivedAt], [SentBy],[SentAt],[SentTo],[Subject],[Data],[CreatedBy],[CreatedDate],[BonefishSerialNumber],[ExternalId])\r\n                                VALUES (@ReceivedBy,@ReceivedAt,@SentBy,@SentAt,@SentTo,@Subject,@Data,@CreatedBy,@CreatedDate,@BonefishSerialNumber,@ExternalId)";
            // Parameters are bound by name, so their order here need not match the column list.
            // Nullable values are turned into DBNull because ADO.NET treats a parameter whose
            // Value is null as not supplied, which would make the statement fail.
            object[] sqlParams = new object[]{new SqlParameter("@ReceivedBy", newMessage.ReceivedBy ?? (object) DBNull.Value), new SqlParameter("@ReceivedAt", newMessage.ReceivedAt), new SqlParameter("@ExternalId", newMessage.ExternalId ?? (object) DBNull.Value), new SqlParameter("@BonefishSerialNumber", newMessage.BonefishSerialNumber ?? (object) DBNull.Value), new SqlParameter("@SentBy", newMessage.SentBy ?? (object) DBNull.Value), new SqlParameter("@SentAt", newMessage.SentAt), new SqlParameter("@SentTo", newMessage.SentTo ?? (object) DBNull.Value), new SqlParameter("@Subject", newMessage.Subject ?? (object) DBNull.Value), new SqlParameter("@Data", newMessage.Data.ToString() ?? (object) DBNull.Value), new SqlParameter("@CreatedBy", _userProvider.GetUserName() ?? (object) DBNull.Value), new SqlParameter("@CreatedDate", DateTimeOffset.UtcNow)};
            // ExecuteSqlRaw returns the affected row count, which is discarded here. A failing
            // insert surfaces as an exception from this call.
            _contextProvider.CurrentContext.Database.ExecuteSqlRaw(sql, sqlParams);
        }
    }
}
