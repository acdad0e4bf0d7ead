/*
 * Applies one approval status and one approval category to a batch of request entries in Data,
 * which defaults to an empty array.
 */
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests.T
{
	public class RequestInputDto
	{
		[JsonPropertyName("approvalStatusId")]
		public ApprovalStatusType ApprovalStatusId { get; set; }

		[JsonPropertyName("approvalCategoryId")]
		public ApprovalCategories ApprovalCategoryId { get; set; }

		[JsonPropertyName("data")]
		public RequestSimpleInputDto[] Data { get; set; } = Array.Empty<RequestSimpleInputDto>();
	}
}
