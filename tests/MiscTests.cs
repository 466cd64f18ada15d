/*
 * Collects small unit tests: IntervalGrouping parsing, ClusterService identity and order,
 * repeatable HTTP statuses, log lines routed to trace listeners, and LocatorFactory failing on an
 * unknown locator class. The log test attaches a TextWriterTraceListener and removes it in
 * finally. The locator test restores the default locator class and clears the cached locator, so
 * later tests see the normal setup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using com.daltenor.artes.ihap;
using com.daltenor.artes.ihap.http;
using com.daltenor.artes.ihas;
using com.daltenor.artes.ihas.failover;
using com.daltenor.artes.imon.statistic.group;
using com.daltenor.util.logging;
using Xunit;

namespace com.daltenor.tests
{
    public class MiscTests
    {
        [Fact]
        public void IntervalGroupingParsesNumbersAndWildcard()
        {
            Assert.Equal(15, IntervalGrouping.parse("15").getInterval());
            Assert.Equal("15", IntervalGrouping.parse("15").ToString());
            // The wildcard parses to interval 0 but keeps * as its text, and it is not equal to a
            // numeric grouping.
            Assert.Equal(0, IntervalGrouping.parse("*").getInterval());
            Assert.Equal("*", IntervalGrouping.parse("*").ToString());
            Assert.Equal(IntervalGrouping.parse("15"), IntervalGrouping.parse("15"));
            Assert.NotEqual(IntervalGrouping.parse("15"), IntervalGrouping.parse("*"));
        }

        [Theory]
        [InlineData("")]
        [InlineData("x")]
        [InlineData("-1")]
        public void IntervalGroupingRefusesInvalidValues(String value)
        {
            // Empty text, non-numeric text and negative numbers are all refused with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => IntervalGrouping.parse(value));
        }

        [Fact]
        public void ClusterServiceIsIdentifiedByNameAndNode()
        {
            // Equality and hash code rest on name and node number only; the two extra flags do not
            // change them.
            Assert.Equal(new ClusterService("svc", 1), new ClusterService("svc", 1, false, false));
            Assert.Equal(new ClusterService("svc", 1).GetHashCode(), new ClusterService("svc", 1, false, false).GetHashCode());
            Assert.NotEqual(new ClusterService("svc", 1), new ClusterService("svc", 2));
            Assert.Equal("svc 1", new ClusterService("svc", 1).ToString());
            // Ordering goes by name first: a sorts before b even though its node number 2 is
            // higher than 1.
            Assert.True(new ClusterService("a", 2).CompareTo(new ClusterService("b", 1)) < 0);
        }

        [Fact]
        public void RepeatableStatusesAndHttpException()
        {
            // 301, 400, 404 and 503 count as repeatable, while 500 does not.
            foreach (HttpStatusCode status in new[] { HttpStatusCode.MovedPermanently, HttpStatusCode.BadRequest, HttpStatusCode.NotFound, HttpStatusCode.ServiceUnavailable })
            {
                Assert.True(HttpStatusCodeHelper.isRepeatable(status));
            }
            Assert.False(HttpStatusCodeHelper.isRepeatable(HttpStatusCode.InternalServerError));

            // HttpException is a ForceFailoverException and keeps the status it was created with.
            ForceFailoverException e = new HttpException("gone", HttpStatusCode.ServiceUnavailable);
            Assert.Equal(HttpStatusCode.ServiceUnavailable, ((HttpException)e).getHttpStatusCode());
        }

        [Fact]
        public void LogLinesReachTraceListeners()
        {
            StringWriter output = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(output);
            Trace.Listeners.Add(listener);
            try
            {
                LogHandler.log("my.logger", LogLevel.WARN, "hello");
                LogHandler.log(LogLevel.ERROR, "failed", new ArtesException("outer", new IOException("inner")));
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            String text = output.ToString();
            // A thread without a name appears as Thread- followed by its managed id, which is the
            // form the expected lines use.
            String thread = System.Threading.Thread.CurrentThread.Name ?? "Thread-" + System.Threading.Thread.CurrentThread.ManagedThreadId;

            Assert.Contains("my.logger: [" + thread + "][WARN]>hello<", text);
            // The overload without a logger name logs under the application domain's friendly
            // name.
            Assert.Contains(AppDomain.CurrentDomain.FriendlyName + ": [" + thread + "][ERROR]>failed<", text);
            Assert.Contains("com.daltenor.artes.ihap.ArtesException: outer", text);
            // The inner exception is expected after a Caused by: line, joined with a line feed.
            Assert.Contains("Caused by:\nSystem.IO.IOException: inner", text);
        }

        [Fact]
        public void UnresolvableLocatorClassRaisesArtesRuntimeException()
        {
            LocatorFactory.setLocator("com.daltenor.NoSuchLocator");
            try
            {
                Assert.Throws<ArtesRuntimeException>(() => LocatorFactory.getLocator());
            }
            finally
            {
                LocatorFactory.setLocator(ArtesConstants.DEFAULT_IHAP_LOCATOR_CLASS);
                // Clearing the cached locator keeps the failed lookup from affecting later tests.
                LocatorFactory.locator = null;
            }
        }
    }
}
