/*
 * Holds the outcome of a failed API call: a message, a code, a status, and flags separating
 * server-side faults from missing connectivity.
 */
namespace IXBERO.Cloud
{
	public class ApiError {
		private bool _isServerError = false;
		private bool _noInternet = false;

		public ApiError() {

		}

		public string Error { get; set; }
		public int ErrorCode { get; set; }
		public int Status { get; set; }

		public bool ServerError {
			get {
				return _isServerError;
			}
			set {
				_isServerError = value;
			}
		}

		public bool NoInternet {
			get {
				return _noInternet;
			}
			set {
				_noInternet = value;
			}
		}
	}
}
