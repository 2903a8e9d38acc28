/*
 * Declares an internal parameterless callback type used for queued payments.
 */
namespace DRARITEC.IAP
{
	internal delegate void QueuedPaymentsCallback();
}
