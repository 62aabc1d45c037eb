using System.Collections.Generic;
using System.Linq;

namespace Types
{
	/// <summary>
	/// A Repair stage defines a Request for one DeliveryPlace.
	/// You need every item in list RepairRequests and the FuelRequest to complete the stage.
	/// </summary>
	public class RepairStage
	{
		public List<Request> RepairRequests; 
		public Request FuelRequest;

		public bool IsCompleted => RepairRequests.All(r => r.IsCompleted) && FuelRequest.IsCompleted;
	}
}
