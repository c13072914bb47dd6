/*
 * Groups the data types used for status handling. ComponentStatus is a mutable record of one
 * component's lifecycle flags, progress and last update time. Two EventArgs classes carry, in
 * turn, a total progress value and a copied error message.
 */
namespace Evvovik.DataProcessing.Server.DPManager
{
	using System;

	using Evvovik.DataProcessing.Base.ComponentTypes;
	using Evvovik.DataProcessing.Base.Definitions;
	using Evvovik.DataProcessing.Base.Exceptions;

	public class StatusHandlerTypes {
		public class ComponentStatus {
			/// <summary>
			/// A new status starts with every flag false and LastUpdate set to the current local
			/// time.
			/// </summary>
			public ComponentStatus(IDPComponent component, double progress) {
				this.Component = component;
				this.Initialized = false;
				this.Progress = progress;
				this.DataComplete = false;
				this.Released = false;
				this.Stopped = false;
				this.LastUpdate = DateTime.Now;
			}

			/// <summary>
			/// Starts progress at 0.0.
			/// </summary>
			public ComponentStatus(IDPComponent component)
				: this(component, 0.0) { }

			public IDPComponent Component {
				get;
				set;
			}
			public bool Initialized {
				get;
				set;
			}
			public double Progress {
				get;
				set;
			}
			public bool DataComplete {
				get;
				set;
			}
			public bool Released {
				get;
				set;
			}
			public bool Stopped {
				get;
				set;
			}
			public DateTime LastUpdate {
				get;
				set;
			}

		}

		public class OnTotalProgressEventArgs : EventArgs {
			public OnTotalProgressEventArgs(double progress) {
				this.Progress = progress;
			}

			public double Progress {
				get;
				set;
			}
		}


		public class OnErrorHandlerEventArgs : EventArgs, IErrorMessage {
			public OnErrorHandlerEventArgs(IErrorMessage error) {
				// The fields are copied once when the object is built, so later changes to the
				// source message are not seen. The Exception object itself is shared, not cloned.
				Assign(this, error);
			}

			#region IErrorMessage

			public Exception Exception {
				get;
				set;
			}

			public string AdditionalInformation {
				get;
				set;
			}
			
			public LogLevel Severity {
				get;
				set;
			}

			#endregion

			/// <summary>
			/// Overwrites the three IErrorMessage fields of lhs with those of rhs; it works for any
			/// pair of implementations.
			/// </summary>
			public static void Assign(IErrorMessage lhs, IErrorMessage rhs) {
				lhs.Exception = rhs.Exception;
				lhs.AdditionalInformation = rhs.AdditionalInformation;
				lhs.Severity = rhs.Severity;
			}

			public override string ToString() {
				// Formatting is delegated to an ErrorMessage built from this instance.
				return new ErrorMessage(this).ToString();
			}
		}

	}
}
