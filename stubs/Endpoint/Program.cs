// Stands in for the classic Azure service management endpoint, which commands real machines and
// cannot be had here. It serves the one subscription that a JSON data file describes (see
// subscription.json beside it) and answers only the requests of the client replacement in
// stubs/Azure, each computed from the data file and the request.
// Usage: mono ManagementEndpoint.exe <port> <data file>
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace ManagementEndpoint
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("Service management stand-in on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on 127.0.0.1:port and answers each request on a background thread.
        /// </summary>
        public static void Start(int port, string dataFile)
        {
            JObject data = JObject.Parse(File.ReadAllText(dataFile));
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                    Serve(listener.GetContext(), data);
            }) { IsBackground = true }.Start();
        }

        private static void Serve(HttpListenerContext context, JObject data)
        {
            string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            JToken answer;
            int status = 200;
            try
            {
                // Another subscription id than the data file's is not found.
                answer = path.Length > 2 && path[0] == (string)data["SubscriptionId"] && path[1] == "services"
                    ? Answer(data, path.Skip(2).ToArray(), context.Request.QueryString)
                    : null;
                if (answer == null) status = 404;
            }
            catch (Exception e)
            {
                answer = new JObject { ["Message"] = e.Message };
                status = 400;
            }
            byte[] body = Encoding.UTF8.GetBytes(answer == null ? "{}" : answer.ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The answer to services/&lt;path&gt;, or null where the data holds no such thing.
        /// </summary>
        private static JToken Answer(JObject data, string[] path, NameValueCollection query)
        {
            // Names stand at the odd places of a path, but for the monitoring queries.
            string route = string.Join("/", path.Select((segment, i) => path[0] != "monitoring" && i % 2 == 1 ? "{name}" : segment));
            JToken service = data["HostedServices"].FirstOrDefault(s => (string)s["ServiceName"] == path.ElementAtOrDefault(1));
            switch (route)
            {
                case "hostedservices":
                    return new JArray(data["HostedServices"].Select(s => new JObject { ["ServiceName"] = s["ServiceName"], ["Properties"] = s["Properties"] }));
                case "hostedservices/{name}":
                    return service;
                case "hostedservices/{name}/deployments/{name}/roles/{name}":
                    return service?["Deployments"].FirstOrDefault(d => (string)d["Name"] == path[3])?["Roles"].FirstOrDefault(r => (string)r["RoleName"] == path[5]);
                case "webspaces":
                    return new JArray(data["WebSpaces"].Select(w => new JObject { ["Name"] = w["Name"] }));
                case "webspaces/{name}/sites":
                    return data["WebSpaces"].FirstOrDefault(w => (string)w["Name"] == path[1])?["WebSites"];
                case "monitoring/metricdefinitions/query":
                case "monitoring/metricvalues/query":
                    var metrics = data["Metrics"][query["resourceId"]]?.Where(m => query["names"] == null || query["names"].Split(',').Contains((string)m["Name"]));
                    if (metrics == null) return null;
                    return new JObject { ["Value"] = new JArray(metrics.Select(m => path[1] == "metricvalues" ? Readings(m, query) : Definition(m))) };
                default:
                    return null;
            }
        }

        private static JObject Definition(JToken metric)
        {
            var definition = (JObject)metric.DeepClone();
            definition.Remove("Readings");
            return definition;
        }

        /// <summary>
        /// The metric with its readings, taken in turn and stamped one time grain apart from the
        /// start of the requested window to its end.
        /// </summary>
        private static JObject Readings(JToken metric, NameValueCollection query)
        {
            TimeSpan grain = XmlConvert.ToTimeSpan(query["timeGrain"]);
            DateTime start = DateTime.Parse(query["startTime"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            DateTime end = DateTime.Parse(query["endTime"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            var readings = metric["Readings"].ToList();
            var values = new JArray();
            for (DateTime stamp = start; stamp < end && readings.Count > 0; stamp += grain)
            {
                var value = (JObject)readings[values.Count % readings.Count].DeepClone();
                value["Timestamp"] = stamp;
                values.Add(value);
            }
            JObject set = Definition(metric);
            set["TimeGrain"] = grain.ToString();
            set["StartTime"] = start;
            set["EndTime"] = end;
            set["MetricValues"] = values;
            return set;
        }
    }
}
