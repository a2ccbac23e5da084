/*
 * Keeps a per-instance copy of the message center view for the current user and tells subscribers
 * when it changes. The constructor registers with the alarm, exception and health-stat event hubs.
 * An alarm state update triggers a reload, and Dispose unregisters from all three hubs. A reload
 * resolves the user name, looks up that user's last-read time in the identity context and queries
 * messages relative to it, recording failures in NetworkError. MarkRead stamps a new last-read
 * time, and it shares one lock with the reload so the two never interleave on the same instance.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Views;
using Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Data;
using System.Diagnostics.CodeAnalysis;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.BlazorUI.Services
{
    public class MessageCenterDataService : IEventObserver<AlarmStateUpdatedMessage>,
        IEventObserver<HealthStatChangedMessage>,IEventObserver<GenericExceptionMessage>, IDisposable
    {
        private readonly IQueryHandler<GetMessageCenterDataQuery, MessageCenterView> _queryHandler;
        private readonly AlarmEventHub _alarmEventHub;
        private readonly ExceptionHandlerEventHub _exceptionHandlerHub;
        private readonly HealthStatEventHub _healthStatEventHub;
        private readonly IUserProvider _userProvider;

        private readonly TraceNetIdentityContext _userContext;
        private readonly IGenesisServerSettingsProvider _settingsProvider;

        /// <summary>
        /// Filled from the user provider on the first refresh while empty. Once set, it is not read
        /// again.
        /// </summary>
        public string currentUsername { get; set; } = string.Empty;
        /// <summary>
        /// Holds the last non-null query result. A failed or null query leaves the previous view in
        /// place.
        /// </summary>
        public MessageCenterView Data { get; private set; }
        /// <summary>
        /// Raised with no arguments after each refresh that completes its lock block and on each
        /// change of NetworkError.
        /// </summary>
        public Action DataUpdated;
        private readonly object _alarmUpdateLock = new();

        private bool _networkError = false;
        public  bool NetworkError
        {
            get => _networkError;
            set
            {
                // Only a real change raises DataUpdated, so a value that stays the same causes no
                // extra notification.
                if (_networkError == value)
                {
                    return;
                }
                _networkError = value;
                NotifyDataChanged();
            }
        }
        public MessageCenterDataService(
            IQueryHandler<GetMessageCenterDataQuery, MessageCenterView> queryHandler,
            AlarmEventHub alarmEventHub, 
            ExceptionHandlerEventHub exceptionHandlerHub,
            HealthStatEventHub healthStatEventHub,
            IUserProvider userProvider,
            TraceNetIdentityContext userContext,
            IGenesisServerSettingsProvider settingsProvider)
        {
            _queryHandler = queryHandler;
            _alarmEventHub = alarmEventHub;
            _alarmEventHub.RegisterObserver(this);
            _exceptionHandlerHub = exceptionHandlerHub;
            _exceptionHandlerHub.RegisterObserver(this);
            _healthStatEventHub = healthStatEventHub;
            _healthStatEventHub.RegisterObserver(this);
            _userProvider = userProvider;
            _userContext = userContext;
            _settingsProvider = settingsProvider;

        }
        public void GetMessageCenterView()
        {
            if(string.IsNullOrEmpty(currentUsername))
            {
                currentUsername = _userProvider?.GetUserName() ?? string.Empty;
            }

            lock (_alarmUpdateLock)
            {
                try
                {
                    // Returning here skips the notification at the end of the lock. Subscribers
                    // hear about it only if NetworkError was false before.
                    if (_userContext?.Users == null)
                    {
                        NetworkError = true;
                        return;

                    }
                    // SingleOrDefault throws if two users share the name, and the catch then sets
                    // NetworkError. An unmatched user makes the query start from 1970-01-01 UTC.
                    var user = _userContext.Users.AsQueryable().SingleOrDefault(o => o.UserName == currentUsername);
                    var data = _queryHandler.Handle(new GetMessageCenterDataQuery(user?.MessageCenterLastRead??
                        new DateTimeOffset(1970, 1, 1, 0, 0, 0, new TimeSpan(0,0,0))));
                    if (data != null)
                        Data = data;
                    // When this flips the flag from true, subscribers are notified here and again
                    // by the call after the try block.
                    NetworkError = false;
                    
                }
                catch (Exception)
                {
                    NetworkError = true;
                }
                NotifyDataChanged();
            }
        }

        /// <summary>
        /// Runs the whole reload synchronously inside the hub's Update call, and the lock
        /// serialises overlapping alarm updates.
        /// </summary>
        public void Update(AlarmStateUpdatedMessage eventMessage)
        {
            GetMessageCenterView();
        }

        private void NotifyDataChanged() => DataUpdated?.Invoke();

        /// <summary>
        /// Runs inside the refresh lock. Does nothing when no user matches currentUsername.
        /// </summary>
        public void MarkRead()
        {
            lock (_alarmUpdateLock)
            {
                var user = _userContext.Users.AsQueryable().SingleOrDefault(o => o.UserName == currentUsername);
                if(user != null)
                {
                    // After this, the next refresh queries from the moment MarkRead ran.
                    user.MessageCenterLastRead = DateTimeOffset.UtcNow;
                    _userContext.Users.Update(user);
                    // Saves at once, but the view is not reloaded, so Data keeps the old messages
                    // until the next refresh.
                    _userContext.SaveChanges();
                }
            }
        }

        public void Dispose()
        {
            // Undoes the three registrations made in the constructor so the hubs stop passing
            // messages to this instance.
            _alarmEventHub.UnregisterObserver(this);
            _exceptionHandlerHub.UnregisterObserver(this);
            _healthStatEventHub.UnregisterObserver(this);
        }

        public void Update(GenericExceptionMessage eventMessage)
        {
            
        }

        public void Update(HealthStatChangedMessage eventMessage)
        {
            
        }
    }
}
