// Stand-in for the app's backend server (not to be had here): the endpoints the app calls, kept in
// memory. Every api/ call needs a token that getirToken issued. Used as an HTTP proxy it also
// answers the app's own connection checks (plain GETs of outside hosts).
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Sunucu
{
    public class Kisi
    {
        public int ID { get; set; }
        public bool? CINSIYET { get; set; }
        public string TELEFONNO { get; set; }
        public string FOTOGRAFURL { get; set; }
        public string CIHAZID { get; set; }
        public bool KULLANICIMI { get; set; }
        public int? HEDEF { get; set; }
        public int? BOY { get; set; }
        public int? KILO { get; set; }
        public string KAYITLINAM { get; set; }
        public string DURUM { get; set; }
        public int? TOPLAMADIM { get; set; }
        public bool? ArkadasMi { get; set; }
        public int AyarIstatistik { get; set; } = 1;
        public int AyarRehber { get; set; } = 1;
    }

    public class Sayac
    {
        public int ID { get; set; }
        public int ADIM { get; set; }
        public int Kisiler_ID { get; set; }
        public DateTime T_GUN { get; set; }
        public float MESAFE { get; set; }
        public int KALORI { get; set; }
    }

    public static class SunucuUygulamasi
    {
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { PropertyNamingPolicy = null, PropertyNameCaseInsensitive = true };

        /// <summary>Phone numbers meet on their last ten digits, so "+90 532 …" and "0532…" are one number.</summary>
        public static string Anahtar(string telNo)
        {
            var rakamlar = new string((telNo ?? "").Where(char.IsDigit).ToArray());
            return rakamlar.Length > 10 ? rakamlar.Substring(rakamlar.Length - 10) : rakamlar;
        }

        /// <summary>Starts the server; "http://127.0.0.1:0" takes a free port. Address gives the one it took.</summary>
        public static WebApplication Baslat(string adres)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(adres);
            var app = builder.Build();

            var tokenlar = new HashSet<string>();
            var kilit = new SemaphoreSlim(1);
            var kullanicilar = new Dictionary<string, Kisi>();
            var rehberler = new Dictionary<string, List<Kisi>>();
            var gunler = new Dictionary<string, List<Sayac>>();
            var resimler = new Dictionary<string, byte[]>();
            int sonId = 0;

            IResult Cevap(object data) => Results.Json(new { Sonuc = true, Data = data, Mesaj = (string)null }, json);
            int Toplam(string anahtar) => gunler.TryGetValue(anahtar, out var g) ? g.Sum(x => x.ADIM) : 0;
            bool Rehberinde(string sahibi, string aranan) => rehberler.TryGetValue(sahibi, out var r) && r.Any(x => Anahtar(x.TELEFONNO) == aranan);
            async Task<T> Oku<T>(HttpRequest istek) => await JsonSerializer.DeserializeAsync<T>(istek.Body, json);

            app.Use(async (context, next) =>
            {
                // Repeated slashes count as one: the app joins its address, which ends in "/", with
                // "/KullaniciResimler/…".
                context.Request.Path = new PathString(Regex.Replace(context.Request.Path.Value, "/{2,}", "/"));
                var host = context.Request.Host.Host;
                // A request for an outside host arrives here as a proxy request: it is answered, so the
                // app's connection checks find a connection.
                if (host != "127.0.0.1" && host != "localhost")
                {
                    await context.Response.WriteAsync("ok");
                    return;
                }
                if (context.Request.Path.StartsWithSegments("/api"))
                {
                    var yetki = context.Request.Headers.Authorization.ToString();
                    if (!yetki.StartsWith("Bearer ") || !tokenlar.Contains(yetki.Substring(7)))
                    {
                        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        return;
                    }
                }
                // The app's calls may overlap; the data is kept one call at a time.
                await kilit.WaitAsync();
                try { await next(context); }
                finally { kilit.Release(); }
            });
            // Routing comes after the middleware above, so that it sees the path with single slashes.
            app.UseRouting();

            app.MapPost("/getirToken", async (HttpRequest istek) =>
            {
                var form = await istek.ReadFormAsync();
                if (form["grant_type"] != "password")
                    return Results.BadRequest();
                var token = Guid.NewGuid().ToString("N");
                tokenlar.Add(token);
                return Results.Json(new { access_token = token });
            });

            app.MapPost("/api/Kisiler/KisiKaydet", async (HttpRequest istek) =>
            {
                var gelen = await Oku<Kisi>(istek);
                var anahtar = Anahtar(gelen.TELEFONNO);
                if (!kullanicilar.TryGetValue(anahtar, out var kisi))
                    kullanicilar[anahtar] = kisi = new Kisi { ID = ++sonId, TELEFONNO = gelen.TELEFONNO };
                // What the call leaves empty stays as it was.
                foreach (var ozellik in typeof(Kisi).GetProperties().Where(x => x.Name != nameof(Kisi.ID)))
                    if (ozellik.GetValue(gelen) != null)
                        ozellik.SetValue(kisi, ozellik.GetValue(gelen));
                kisi.KULLANICIMI = true;
                return Cevap(kisi);
            });

            app.MapGet("/api/Kisiler", (string cihazId) => Cevap(kullanicilar.Values.FirstOrDefault(x => x.CIHAZID == cihazId)));

            app.MapPost("/api/Kisiler/RehberKaydet", async (HttpRequest istek, string telNo) =>
            {
                var sahibi = Anahtar(telNo);
                var rehber = await Oku<List<Kisi>>(istek);
                rehberler[sahibi] = rehber;
                return Cevap(rehber.Select(x =>
                {
                    var kisi = new Kisi { KAYITLINAM = x.KAYITLINAM, TELEFONNO = x.TELEFONNO };
                    if (!kullanicilar.TryGetValue(Anahtar(x.TELEFONNO), out var kullanici))
                        return kisi;
                    kisi.KULLANICIMI = true;
                    kisi.FOTOGRAFURL = kullanici.FOTOGRAFURL;
                    kisi.AyarIstatistik = kullanici.AyarIstatistik;
                    kisi.AyarRehber = kullanici.AyarRehber;
                    kisi.ArkadasMi = Rehberinde(Anahtar(x.TELEFONNO), sahibi);
                    // 1: everyone sees the statistics, 2: only mutual friends, 3: nobody.
                    if (kullanici.AyarIstatistik == 1 || (kullanici.AyarIstatistik == 2 && kisi.ArkadasMi == true))
                    {
                        kisi.TOPLAMADIM = Toplam(Anahtar(x.TELEFONNO));
                        kisi.HEDEF = kullanici.HEDEF;
                        kisi.DURUM = kullanici.DURUM;
                    }
                    return kisi;
                }).ToList());
            });

            app.MapGet("/api/Kisiler/GetirKisiKayit", (string telNo, string gonderenTelNo) =>
                Cevap(rehberler.TryGetValue(Anahtar(telNo), out var rehber)
                    ? rehber.FirstOrDefault(x => Anahtar(x.TELEFONNO) == Anahtar(gonderenTelNo))?.KAYITLINAM
                    : null));

            app.MapGet("/api/Kisiler/AyarGuncelle", (string TelNo, int Istatistik, int Rehber) =>
            {
                if (!kullanicilar.TryGetValue(Anahtar(TelNo), out var kisi))
                    return Cevap(false);
                kisi.AyarIstatistik = Istatistik;
                kisi.AyarRehber = Rehber;
                return Cevap(true);
            });

            app.MapGet("/api/Kisiler/GetirSiralama", () => Cevap(kullanicilar.Where(x => x.Value.AyarIstatistik == 1)
                .Select(x => new { x.Value.ID, x.Value.FOTOGRAFURL, x.Value.HEDEF, x.Value.DURUM, TOPLAMADIM = Toplam(x.Key) }).ToList()));

            app.MapPost("/api/Sayac/SayacEkle", async (HttpRequest istek, string telNo) =>
            {
                var sayac = await Oku<Sayac>(istek);
                if (!gunler.TryGetValue(Anahtar(telNo), out var liste))
                    gunler[Anahtar(telNo)] = liste = new List<Sayac>();
                // A second post for the same day replaces the first.
                liste.RemoveAll(x => x.T_GUN.Date == sayac.T_GUN.Date);
                liste.Add(sayac);
                return Cevap(true);
            });

            app.MapGet("/api/Sayac/GetirSayac", (string telNo) =>
                Cevap(gunler.TryGetValue(Anahtar(telNo), out var liste) ? liste.OrderBy(x => x.T_GUN).LastOrDefault() : null));

            app.MapPost("/api/Kisiler/ResimYukle", async (HttpRequest istek, string telNo) =>
            {
                var dosya = (await istek.ReadFormAsync()).Files.FirstOrDefault();
                if (dosya == null || !kullanicilar.TryGetValue(Anahtar(telNo), out var kisi))
                    return Cevap(false);
                var ad = Anahtar(telNo) + Path.GetExtension(dosya.FileName);
                var bellek = new MemoryStream();
                await dosya.CopyToAsync(bellek);
                resimler[ad] = bellek.ToArray();
                kisi.FOTOGRAFURL = ad;
                return Cevap(true);
            });

            app.MapGet("/KullaniciResimler/{ad}", (string ad) =>
                resimler.TryGetValue(ad, out var resim) ? Results.File(resim, "image/png") : Results.NotFound());

            app.Start();
            return app;
        }

        public static string Adres(this WebApplication app) => app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
    }
}
