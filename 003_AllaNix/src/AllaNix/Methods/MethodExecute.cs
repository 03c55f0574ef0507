/*
 * Talks to the REST server at Settings.apiUrl through RestSharp, with each request blocking its
 * thread. Reads go through RefreshData, which gives the body of a 200 response or an empty string;
 * RefreshDataAsync moves that onto a worker thread, and each Get method turns an empty or
 * whitespace body into null and otherwise deserializes the JSON with Newtonsoft. Writes and the
 * connection check build their own clients and report failure as false or null instead of
 * throwing.
 */
using AllaNix.ItemsData;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace AllaNix.Methods
{
    public static class MethodExecute
    {
        /// <summary>
        /// The out value starts empty, so every failed path, a non-200 status or a thrown
        /// exception, leaves an empty string for the caller.
        /// </summary>
        public static void RefreshData(out string responseContent, string controller)
        {
            responseContent = string.Empty;

            try
            {
                // The controller path is appended directly to the base URL; callers pass paths
                // that begin with a slash.
                using var client = new RestClient(Settings.apiUrl + controller);
                var request = new RestRequest();
                request.Timeout = 0;
                request.Method = Method.Get;

                RestResponse response = client.Get(request);

                if (response.StatusCode != HttpStatusCode.OK) return;

                responseContent = response.Content;
            }
            catch (Exception ex)
            {

            }
        }

        public static async Task<string> RefreshDataAsync(string controller)
        {
            string result = string.Empty;

            // The blocking request runs on the thread pool so an awaiting UI caller is not held;
            // the lambda writes the captured result before the await completes.
            await Task.Run(() =>
            {
                RefreshData(out result, controller);
            });

            return result;
        }

        public static async Task<List<ItemsData.ObjectItems>> GetListObjects()
        {
            string result = await RefreshDataAsync("/api/objects");
            // An empty body stands for any failed request, so null here means no data rather than
            // an empty list.
            if (string.IsNullOrWhiteSpace(result)) return null;

            return JsonConvert.DeserializeObject<List<ItemsData.ObjectItems>>(result);
        }

        

        public static async Task<List<ItemsData.UsersItems>> GetUsersItems()
        {
            string result = await RefreshDataAsync("/api/users");
            if (string.IsNullOrWhiteSpace(result)) return null;

            return JsonConvert.DeserializeObject<List<ItemsData.UsersItems>>(result);
        }

        public static async Task<List<ItemsData.TablesItems>> GetTablesItems()
        {
            string result = await RefreshDataAsync("/api/tables");
            if (string.IsNullOrWhiteSpace(result)) return null;

            return JsonConvert.DeserializeObject<List<ItemsData.TablesItems>>(result);
        }

        public static async Task<List<ItemsData.BarcodesItems>> GetListBarcodes()
        {
            string result = await RefreshDataAsync("/api/allbarcodes");
            if (string.IsNullOrWhiteSpace(result)) return null;

            return JsonConvert.DeserializeObject<List<ItemsData.BarcodesItems>>(result);
        }

		public static async Task<ItemsData.Partner> GetPartner(string cardNumber)
		{
			// The card number becomes the last path segment as given, so card 123 requests
			// /api/partners/123.
			string result = await RefreshDataAsync("/api/partners/" + cardNumber);
			if (string.IsNullOrWhiteSpace(result)) return null;

			return JsonConvert.DeserializeObject<ItemsData.Partner>(result);
		}

		public static async Task<ItemsData.GoodsItems> GetGood(string barcode)
		{
			// RevisionPage treats a null here as an unknown good, whether the server lacked it or
			// the request failed.
			string result = await RefreshDataAsync("/api/goods/" + barcode);
			if (string.IsNullOrWhiteSpace(result)) return null;

			return JsonConvert.DeserializeObject<ItemsData.GoodsItems>(result);
		}

        /// <summary>
        /// A 200 from the check endpoint is the only result counted as connected; an exception,
        /// such as an unreachable host, gives false.
        /// </summary>
        public static bool CheckConnection()
        {
            try
            {
                using var client = new RestClient(Settings.apiUrl + "/api/checksettings");
                var request = new RestRequest();
                request.Timeout = 0;
                request.Method = Method.Get;

                RestResponse response = client.Get(request);

                if (response.StatusCode != HttpStatusCode.OK) return false;

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static bool GetCheckSettings()
        {
           return CheckConnection();
        }

		public static async Task<ItemsData.UsersItems> GetUsers(string password)
		{
            RestResponse response = null;

            try
			{
                using var client = new RestClient(Settings.apiUrl);
                var request = new RestRequest("/api/users", Method.Post);
                // The body is a user object carrying only the password; a 200 with a non-empty
                // body is deserialized into the returned user.
                request.AddJsonBody(new ItemsData.UsersItems { Password = password });

                response = client.ExecutePost(request);

				if (response.StatusCode != HttpStatusCode.OK) return null;

				if (string.IsNullOrWhiteSpace(response.Content)) return null;

				return JsonConvert.DeserializeObject<ItemsData.UsersItems>(response.Content);
			}
			catch (Exception ex)
			{
				// An exception gives null, the same as a rejected password or an empty answer, so
				// callers cannot tell them apart.
				return null;
			}
        }

        #region TeltaRex UNO

        /// <summary>
        /// Sends a whole document in one POST, with venue and type in the query and rows in the
        /// body; true only when the server answers 200.
        /// </summary>
        public static bool SaveOperations(List<OperationsMobile> listopm, int opertype)
        {
            RestResponse response = null;

            try
            {
                using var client = new RestClient(Settings.apiUrl);
                var request = new RestRequest("/api/saveoperation", Method.Post);

                // The venue comes from Settings.CurrentObject, which must be set before the call,
                // not from the rows' own ObjectID.
                request.AddQueryParameter("objectid", Settings.CurrentObject.ID);
                request.AddQueryParameter("opertype", opertype);
                // The whole list is serialized as one JSON array, so a document goes in a single
                // request, even an empty one.
                request.AddJsonBody(listopm);

                response = client.ExecutePost(request);

                if (response.StatusCode != HttpStatusCode.OK) return false;

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }


        }

        /// <summary>
        /// Posts payments to the partners endpoint; true only when the server answers 200, as in SaveOperations.
        /// </summary>
        public static bool SavePayments(PaymentsSend payment)
        {
            RestResponse response = null;

            try
            {
                using var client = new RestClient(Settings.apiUrl);
                var request = new RestRequest("/api/partners", Method.Post);

                request.AddJsonBody(payment);

                response = client.ExecutePost(request);

                if (response.StatusCode != HttpStatusCode.OK) return false;

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }


        }

		#endregion


	}
}
