/*
 * Sends a document to an online reference validator and turns its JSON reply into a
 * ValidationReport. ApiValidate makes two POSTs on one client. First it uploads the XML as a
 * single-chunk multipart form. Then it requests validation of the file named by the upload reply's
 * flowRelativePath and returns the raw JSON, which FromMdhtJson parses. Any unsuccessful response
 * is logged and thrown as an Exception, so callers never receive a partial report.
 */
using CDACommon.Document;
using RENSAVIO.Common.Service.Logging;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Text;

namespace CDACommon.Validation.Validators
{
	public class ReferenceValidatorAPI
	{
		#region Fields

		/// <summary>
		/// The validator's base address: the program's appSettings key "CCDAValidatorAddress",
		/// else the public reference site.
		/// </summary>
		public static string API_SERVER { get; set; } = System.Configuration.ConfigurationManager.AppSettings["CCDAValidatorAddress"] ?? "https://ett.healthit.gov";

		private const string API_UPLOAD_ENDPOINT = "ett/api/upload";

		private const string API_VALIDATE_ENDPOINT = "ett/api/ccdar3";

		// 1 virtual chunk / transaction
		private const string UPLOAD_REQUEST_BODY = @"--{0}
Content-Disposition: form-data; name=""flowChunkNumber""

1
--{0}
Content-Disposition: form-data; name=""flowChunkSize""

1048576
--{0}
Content-Disposition: form-data; name=""flowCurrentChunkSize""

{1}
--{0}
Content-Disposition: form-data; name=""flowTotalSize""

{1}
--{0}
Content-Disposition: form-data; name=""flowIdentifier""

{1}-CCDA_Validationxml
--{0}
Content-Disposition: form-data; name=""flowFilename""

CCDA_Validation.xml
--{0}
Content-Disposition: form-data; name=""flowRelativePath""

CCDA_Validation.xml
--{0}
Content-Disposition: form-data; name=""flowTotalChunks""

1
--{0}
Content-Disposition: form-data; name=""file""; filename=""blob""
Content-Type: application/octet-stream

{2}
--{0}--
";

		#endregion Fields

		#region Methods

		/// <summary>
		/// Returns the validation report built from the Json result of the Validation API Site
		/// </summary>
		public ValidationReport GetSITEValidationReport(ICdaDocument doc)
		{
			var apiResultString = this.ApiValidate(doc);

			return ValidationReport.FromMdhtJson(doc, apiResultString);
		}

		/// <summary>
		/// Utilizes the API' and returns the string value from the output
		/// </summary>
		private string ApiValidate(ICdaDocument doc)
		{
			string docStr = doc.SourceXml;

			var client = new RestClient(API_SERVER);
			client.UserAgent = "Mozilla/5.0 (Windows NT 10.0; Win64; x64; rv:100.0) Gecko/20100101 Firefox/100.0";

			/** Upload file **/
			var request = new RestRequest(API_UPLOAD_ENDPOINT, Method.POST);

			// Content Type bound to C# Boundary creation...
			string b = _generateUniqueBoundary();
			// One boundary value feeds both this header and the body text, and the two must match
			// for the form parts to be split.
			string contentType = "multipart/form-data; boundary=" + b;

			request.AddHeader("Content-Type", contentType);
			
			// Add safe \n -> \r\n formatting on messy bodies
			var body = _formatUploadBody(b, docStr);

			// The prebuilt multipart text is sent as the raw request body.
			request.AddParameter("text/xml", body, ParameterType.RequestBody);
			IRestResponse resp = client.Execute(request);
			// A failed upload stops here, before validation is requested; the message falls back
			// to the response body when no transport error is reported.
			if (!resp.IsSuccessful)
			{
				LogService.DebugObject(resp);
				throw new Exception(resp.ErrorMessage ?? resp.Content);
			}

			/** Run Validation **/
			request = new RestRequest(API_VALIDATE_ENDPOINT, Method.POST);

			// The upload reply must be JSON holding flowRelativePath, which names the uploaded
			// file for both editionDir and ccdaFilename.
			string relPath = JToken.Parse(resp.Content).Value<string>("flowRelativePath"); // from above response

			var bodyObject = new
			{
				filePath = "",
				editionDir = relPath,
				ccdaFilename = relPath,
				readmeFileName = "Readme.txt",
				vocabularyTarget = "C-CDA_IG_Plus_Vocab"
			};

			request.AddJsonBody(bodyObject);
			resp = client.Execute(request);
			if (!resp.IsSuccessful)
			{
				LogService.DebugObject(resp);
				throw new Exception(resp.ErrorMessage ?? resp.Content);
			}
			return resp.Content;
		}

		private static string _formatUploadBody(string boundary, string ccdaDocumentBody)
		{
			// Undo any formatting mess in the form's own lines (not the document's)
			string form = UPLOAD_REQUEST_BODY.Replace("\r\n", "\n");
			// Collapsing CRLF to LF first keeps existing CRLF from becoming CR CR LF: "a\r\nb\n"
			// becomes "a\nb\n" and then "a\r\nb\r\n", the line ending that multipart parts use.
			form = form.Replace("\n", "\r\n");

			// The document's size in UTF-8 bytes, as sent, fills the current-chunk size, the total
			// size and the identifier prefix, so the whole file is announced as one chunk.
			return string.Format(form, boundary, Encoding.UTF8.GetByteCount(ccdaDocumentBody), ccdaDocumentBody);
		}

		private static string _generateUniqueBoundary()
		{
			// Got this idea from: https://stackoverflow.com/a/38096953
			var date = DateTime.Now.ToString("O");
			// The round-trip timestamp is Base64 encoded and its last 16 characters follow the
			// fixed prefix, so calls made at different times get different boundaries.
			var boundary = Convert.ToBase64String(Encoding.UTF8.GetBytes(date));
			boundary = "----WebKitFormBoundary" + boundary.Substring(boundary.Length - 16);
			return boundary;
		}

		#endregion Methods
	}
}
