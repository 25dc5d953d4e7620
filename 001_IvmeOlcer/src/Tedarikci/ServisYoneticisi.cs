/*
 * Sends requests to App.ServiceAdress with a bearer token and turns the replies into MobilResult.
 * GetToken posts a password grant to getirToken and caches access_token in the static Token.
 * GetirClient reads that token before building a fresh HttpClient with a 20-second timeout and a
 * JSON Accept header. Getir, Gotur and TopluGotur call api/ plus the given url; ResimYukle posts a
 * multipart stream. Each of them refreshes the token and retries once when an exception is thrown,
 * passing false so the retry cannot repeat.
 */
using IvmeOlcer.Helpers;
using IvmeOlcer.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace IvmeOlcer.Tedarikci
{
    public class ServisYoneticisi<T> : IDisposable where T : class
    {
        /// <summary>
        /// Static in a generic class, so each closed type such as ServisYoneticisi&lt;X&gt; caches
        /// its own token; null or empty makes GetirClient request one.
        /// </summary>
        public static string Token { get; set; }

        public async Task<string> GetToken()
        {
            HttpClient TokenHttpClient = new HttpClient();
            TokenHttpClient.Timeout = TimeSpan.FromMilliseconds(20000);
            TokenHttpClient.DefaultRequestHeaders.Add("Accept", "application/json");
            var content = new FormUrlEncodedContent(new[] 
            {
                new KeyValuePair<string, string>("grant_type", "password"), 
                new KeyValuePair<string, string>("Username", "YOUR_USERNAME"),
                new KeyValuePair<string, string>("Password", "YOUR_PASSWORD")
            });
            var result = await TokenHttpClient.PostAsync(App.ServiceAdress + "getirToken", content);
            var resultString = await result.Content.ReadAsStringAsync();
            JObject jsonResult = JObject.Parse(resultString);
            // A reply without access_token makes the indexer return null, so ToString throws and
            // the exception reaches the caller.
            Token = jsonResult["access_token"].ToString();            
            return Token;

        }
        public async Task<HttpClient> GetirClient()
        {
            // Only a missing or cleared token costs a round trip; otherwise the cached value is
            // reused.
            if (string.IsNullOrEmpty(Token))
            {
                Token = await GetToken();
            }

            var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromMilliseconds(20000);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
            return httpClient;
        }
        public async Task<MobilResult> Getir(string url, bool tekrarDene = true)
        {
            try
            {
                // GetStringAsync throws on a non-success status, so a 401 or 500 reaches the catch
                // rather than being deserialized.
                return JsonConvert.DeserializeObject<MobilResult>(await (await GetirClient()).GetStringAsync(App.ServiceAdress + "api/" + url));
            }
            catch (Exception) when (tekrarDene)
            {
                // Any exception, including a timeout or bad JSON, refreshes the token and retries
                // once; a second failure reaches the caller.
                Token = await GetToken();
                return await Getir(url, false);
            }
        }
        public async Task<MobilResult> Gotur(string url, T content, bool tekrarDene = true)
        {
            try
            {
                var result = await (await GetirClient()).PostAsync(App.ServiceAdress + "api/" + url, new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json"));
                // A 401 clears Token so GetirClient fetches a new one and the same JSON body is
                // posted again; other statuses are deserialized as they are.
                if (result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    Token = null;
                    result = await (await GetirClient()).PostAsync(App.ServiceAdress + "api/" + url, new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json"));
                }

                return JsonConvert.DeserializeObject<MobilResult>(await result.Content.ReadAsStringAsync());
            }
            catch (Exception) when (tekrarDene)
            {
                Token = await GetToken();
                return await Gotur(url, content, false);
            }
        }
        /// <summary>
        /// Same flow as Gotur, except the whole list is serialized as one JSON array.
        /// </summary>
        public async Task<MobilResult> TopluGotur(string url, List<T> content, bool tekrarDene = true)
        {
            try
            {
                var result = await (await GetirClient()).PostAsync(App.ServiceAdress + "api/" + url, new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json"));
                if (result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    Token = null;
                    result = await (await GetirClient()).PostAsync(App.ServiceAdress + "api/" + url, new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json"));
                }

                return JsonConvert.DeserializeObject<MobilResult>(await result.Content.ReadAsStringAsync());
            }
            catch (Exception) when (tekrarDene)
            {
                Token = await GetToken();
                return await TopluGotur(url, content, false);
            }
        }

        /// <summary>
        /// Returns an empty string once the post completes, whatever its status code; only a thrown
        /// exception leads to the retry.
        /// </summary>
        public async Task<string> ResimYukle(MemoryStream _mediaFile,string url,string fileName = "deneme", bool tekrarDene = true)
        {
            try
            {
                var content = new MultipartFormDataContent();
                // StreamContent reads from the current Position, so a stream left at its end
                // uploads no bytes.
                content.Add(new StreamContent(_mediaFile), "\"file\"", fileName);
                var result = await (await GetirClient()).PostAsync(App.ServiceAdress + "api/" + url, content);
                return "";
            }
            catch (Exception) when (tekrarDene)
            {
                // The failed attempt has read the stream, so the one retry sends it again from
                // its start.
                Token = await GetToken();
                _mediaFile.Position = 0;
                return await ResimYukle(_mediaFile,url, fileName, false);
            }
        }

        /// <summary>
        /// HttpClients are created per call and never held, so nothing is released here beyond
        /// suppressing finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
