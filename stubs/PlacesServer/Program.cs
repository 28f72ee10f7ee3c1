// Stand-in for the Places web service (autocomplete and details) for the app's place search, bound to 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace PlacesService;

public static class PlacesServer
{
    private record Place(string Id, string Name, string Address, double Lat, double Lng);

    public static HttpListener Start(int port)
    {
        List<Place> places = new List<Place>();
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Places.txt")))
        {
            string[] f = line.Split('|');
            if (f.Length == 4)
            {
                places.Add(new Place(places.Count.ToString(), f[0], f[1], Number(f[2]), Number(f[3])));
            }
        }

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Handle(listener.GetContext(), places);
                }
                catch
                {
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    private static double Number(string s) => double.Parse(s, CultureInfo.InvariantCulture);

    private static void Handle(HttpListenerContext context, List<Place> places)
    {
        var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
        string route = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
        object body = null;

        if (route == "GET /autocomplete/json")
        {
            string input = query["input"] ?? "";
            var predictions = places
                .Where(p => input.Length > 0 && (p.Name.Contains(input, StringComparison.OrdinalIgnoreCase)
                    || p.Address.Contains(input, StringComparison.OrdinalIgnoreCase)))
                .Select(p => new { description = p.Address, id = p.Id, reference = "ref" + p.Id })
                .ToList();
            body = new { status = predictions.Count > 0 ? "OK" : "ZERO_RESULTS", predictions };
        }
        else if (route == "GET /details/json")
        {
            Place p = places.Find(x => "ref" + x.Id == query["reference"]);
            body = p == null
                ? new { status = "INVALID_REQUEST" }
                : new
                {
                    status = "OK",
                    result = new { formatted_address = p.Address, geometry = new { location = new { lat = p.Lat, lng = p.Lng } } }
                };
        }

        if (body == null)
        {
            context.Response.StatusCode = 404;
            context.Response.Close();
            return;
        }
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.Close(JsonSerializer.SerializeToUtf8Bytes(body), true);
    }

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5055;
        Start(port);
        Console.WriteLine($"http://127.0.0.1:{port}/");
        // Serves until the process is stopped (Ctrl+C or a signal), with or without a terminal.
        Thread.Sleep(Timeout.Infinite);
    }
}
