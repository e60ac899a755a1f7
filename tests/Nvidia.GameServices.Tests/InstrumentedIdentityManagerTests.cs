/*
 * Tests that InstrumentedIdentityManager forwards calls and events to an inner identity manager.
 * For each call it sends a timing hit, then an event hit, to the analytics client. The event hit
 * is labelled "Success" or from the exception, and carries the call's user id as client id
 * override when the call takes one. The manager also rethrows the inner exception, cuts long
 * labels to 500 characters, and rejects a null inner manager or client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Yeast;
using Yeast.GoogleAnalytics;

namespace Nvidia.GameServices.Tests
{
    public class InstrumentedIdentityManagerTests
    {
        /// <summary>
        /// Records each hit in order and completes at once with an empty result, so hit order
        /// matches call order.
        /// </summary>
        private class RecordingAnalyticsClient : IAnalyticsClient
        {
            public readonly List<Hit> Hits = new List<Hit>();

            public Task<HitResult> SendHitAsync(Hit hit)
            {
                Hits.Add(hit);
                return Task.FromResult(new HitResult());
            }
        }

        /// <summary>
        /// The null identity manager, with a signed-in account to hand out and to raise.
        /// </summary>
        private class SigningInIdentityManager : Null.IdentityManager, IIdentityManager
        {
            /// <summary>
            /// The public event backs the explicit interface event, so the call below can raise
            /// whatever handlers the instrumented manager added.
            /// </summary>
            public event EventHandler<EventArgs<IAccount>> AccountSignedInRaised;

            /// <summary>
            /// Re-listing IIdentityManager makes this explicit event the one callers reach through
            /// the interface, in place of the null manager's.
            /// </summary>
            event EventHandler<EventArgs<IAccount>> IIdentityManager.AccountSignedIn
            {
                add { AccountSignedInRaised += value; }
                remove { AccountSignedInRaised -= value; }
            }

            public string RequestDelegateToken(long userId, long targetClientId)
            {
                // Raising here needs at least one handler, which the instrumented manager has
                // added by the time the test calls this.
                AccountSignedInRaised(this, new EventArgs<IAccount>(null));
                return "token-" + userId + "-" + targetClientId;
            }
        }

        [Fact]
        public void ForwardsCallsAndSendsATimingAndAnEventHitForEach()
        {
            var analytics = new RecordingAnalyticsClient();
            var inner = new SigningInIdentityManager();
            var manager = new InstrumentedIdentityManager(inner, analytics);
            object raisedBy = null;
            manager.AccountSignedIn += (sender, args) => raisedBy = sender;

            Assert.Equal("token-7-9", manager.RequestDelegateToken(7, 9));
            // The forwarded event keeps the inner manager as its sender.
            Assert.Same(inner, raisedBy);

            // The timing hit comes first and the event hit second, both under the same category
            // and named after the call.
            var timing = Assert.IsType<TimingHit>(analytics.Hits[0]);
            Assert.Equal("Jarvis API", timing.Category);
            Assert.Equal("RequestDelegateToken", timing.Variable);
            Assert.Equal("RequestDelegateToken", timing.Label);
            var hit = Assert.IsType<EventHit>(analytics.Hits[1]);
            Assert.Equal("Jarvis API", hit.Category);
            Assert.Equal("RequestDelegateToken", hit.Action);
            Assert.Equal("Success", hit.Label);
            // The user id argument, 7, becomes the client id override as text.
            Assert.Equal("7", hit.ClientIdOverride);
        }

        [Fact]
        public void RethrowsTheInnerExceptionAndLabelsIt()
        {
            var analytics = new RecordingAnalyticsClient();
            var manager = new InstrumentedIdentityManager(new Null.IdentityManager(), analytics);

            Assert.Throws<NotImplementedException>(() => manager.GetLocalDeviceAccounts());
            Assert.Throws<NotImplementedException>(() => manager.SaveAccountToLocalDevice(5));

            var events = analytics.Hits.OfType<EventHit>().ToList();
            // Two failing calls, each giving a timing hit and an event hit, make four hits.
            Assert.Equal(4, analytics.Hits.Count);
            Assert.Equal(new[] { "GetLocalDeviceAccounts", "SaveAccountToLocalDevice" }, events.Select(x => x.Action));
            Assert.StartsWith("NotImplementedException - ", events[0].Label);
            // GetLocalDeviceAccounts takes no user id, so it has no override, while
            // SaveAccountToLocalDevice(5) gets "5".
            Assert.Null(events[0].ClientIdOverride);
            Assert.Equal("5", events[1].ClientIdOverride);
        }

        [Fact]
        public void HitLabelsTakeTheExceptionFormAndAreCut()
        {
            var manager = new InstrumentedIdentityManager(new Null.IdentityManager(), new RecordingAnalyticsClient());

            Assert.Equal("Success", manager.GenerateHitLabel());
            // A GameServiceException label gives the type name with its number in brackets, then
            // the HTTP status name and code, and ends with a space.
            Assert.Equal("Error: Network [23] - HTTP Status: NotFound [404] ",
                manager.GenerateHitLabel(new GameServiceException(GameServiceException.Type.Network, 404)));
            // A 620-character message is cut, so the whole label is exactly 500 characters.
            Assert.Equal(500, manager.GenerateHitLabel(new InvalidOperationException(new string('x', 620))).Length);
        }

        [Fact]
        public void RequiresBothCollaborators()
        {
            Assert.Throws<ArgumentNullException>(() => new InstrumentedIdentityManager(null, new RecordingAnalyticsClient()));
            Assert.Throws<ArgumentNullException>(() => new InstrumentedIdentityManager(new Null.IdentityManager(), null));
        }
    }
}
