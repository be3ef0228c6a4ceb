/*
 * Measures connectivity for the performance log: GetNetworkInfo pings a fixed public host, and
 * GetDbInfo times a trivial query over a given database context. Both return a NetworkInfo, whose
 * IPStatus constructor folds ping outcomes into NetworkStatus values.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using Microsoft.EntityFrameworkCore;
using SyncPlanLite.model.codefirst;

namespace SyncPlanLite.util.performance
{
    public class Network
    {
        public static NetworkInfo GetNetworkInfo(int timeout = 5000)
        {
            var ping = new Ping();
            const string url = "www.google.com";
            // Exceptions from Ping.Send are not caught here and reach the caller; the timeout is
            // in milliseconds.
            var reply = ping.Send(url, timeout);
            return new NetworkInfo(reply.Status, reply.RoundtripTime);
        }

        public static NetworkInfo GetDbInfo(SyncPlanContext context)
        {
            var stopwatch = new Stopwatch();
            try
            {
                // The using declaration disposes the caller's context when this method returns,
                // whether it succeeds or fails.
                using var planContext = context;
                planContext.Database.OpenConnection();
                // Timing starts after the connection is open, so ResponseTime covers only the
                // SELECT 1 round trip.
                stopwatch.Start();
                planContext.Database.ExecuteSqlRaw("SELECT 1");
                stopwatch.Stop();
                return new NetworkInfo(NetworkStatus.Success, stopwatch.ElapsedMilliseconds);
            }
            catch (Exception)
            {
                // Any exception, including a failure to open the connection, reports Fail with a
                // response time of 0.
                return new NetworkInfo(NetworkStatus.Fail, 0);
            }
        }
    }

    public class NetworkInfo
    {
        public NetworkStatus Status { get; set; }
        public long ResponseTime { get; set; }

        public NetworkInfo(NetworkStatus status, long roundtripTime)
        {
            Status = status;
            ResponseTime = roundtripTime;
        }

        public NetworkInfo(IPStatus status, long roundtripTime)
        {
            Status = GetNetworkStatus(status);
            ResponseTime = roundtripTime;
        }

        private NetworkStatus GetNetworkStatus(IPStatus status)
        {
            // Only TimedOut and Success map to their own values; every other status, listed or
            // not, becomes Fail.
            return status switch
            {
                IPStatus.TimedOut => NetworkStatus.Timeout,
                IPStatus.BadDestination => NetworkStatus.Fail,
                IPStatus.BadRoute => NetworkStatus.Fail,
                IPStatus.BadOption => NetworkStatus.Fail,
                IPStatus.HardwareError => NetworkStatus.Fail,
                IPStatus.PacketTooBig => NetworkStatus.Fail,
                IPStatus.ParameterProblem => NetworkStatus.Fail,
                IPStatus.SourceQuench => NetworkStatus.Fail,
                IPStatus.Unknown => NetworkStatus.Fail,
                IPStatus.TtlExpired => NetworkStatus.Fail,
                IPStatus.NoResources => NetworkStatus.Fail,
                IPStatus.Success => NetworkStatus.Success,
                _ => NetworkStatus.Fail
            };
        }
    }
}
