/*
 * JSON shape of a remote-work request enriched with user details. It carries the same request
 * fields as RemotesDto, plus the approval status text, info on the informed users, and info
 * objects for the processing user and the requested-for user.
 */
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests.T
{
	public class RemotesTWithUserInfo
	{
		/// <summary>
		/// Id and ApprovalStatus have no default, so they stay null when absent from the JSON.
		/// Every other reference property starts as an empty string, an empty array or a new
		/// object.
		/// </summary>
		[JsonPropertyName("id")]
		public string Id { get; set; }

		[JsonPropertyName("approvalStatusId")]
		public string ApprovalStatusId { get; set; } = string.Empty;

		[JsonPropertyName("comment")]
		public string Comment { get; set; } = string.Empty;

		[JsonPropertyName("dateFrom")]
		public DateTime? DateFrom { get; set; } = DateTime.MinValue;

		[JsonPropertyName("businessTrip")]
		public bool BusinessTrip { get; set; } = false;

		[JsonPropertyName("dateTo")]
		public DateTime? DateTo { get; set; } = DateTime.MinValue;

		[JsonPropertyName("description")]
		public string Description { get; set; } = string.Empty;

		[JsonPropertyName("approvalStatus")]
		public string ApprovalStatus { get; set; }

		[JsonPropertyName("informUsersInfo")]
		public SimpleUserInfo[] InformUsersInfo { get; set; } = Array.Empty<SimpleUserInfo>();

		[JsonPropertyName("informUsers")]
		public string[] InformUsers { get; set; } = Array.Empty<string>();

		[JsonPropertyName("location")]
		public string Location { get; set; } = string.Empty;

		[JsonPropertyName("requestDate")]
		public DateTime? RequestDate { get; set; } = DateTime.MinValue;

		/// <summary>
		/// The processed date arrives as text, unlike the request date and the range dates, which
		/// are DateTime values.
		/// </summary>
		[JsonPropertyName("processedDate")]
		public string ProcessedDate { get; set; } = string.Empty;

		[JsonPropertyName("processedByUserId")]
		public string ProcessedByUserId { get; set; } = string.Empty;

		[JsonPropertyName("processedByUserInfo")]
		public SimpleUserInfo ProcessedByUserInfo { get; set; } = new();

		[JsonPropertyName("requestedForUserInfo")]
		public SimpleUserInfo RequestedForUserInfo { get; set; } = new();

		[JsonPropertyName("requestedForUserId")]
		public string RequestedForUserId { get; set; } = string.Empty;
	}
}
