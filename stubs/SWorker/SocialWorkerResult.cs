using SWorker;

namespace SWorker{
	
	public enum SocialWorkerResult{
		Success,
		NotAvailable,
		Error
	}
}
