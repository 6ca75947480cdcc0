/*
 * Per-request options passed to every conveyor step; by default a request is session-less.
 */
namespace ApiCommunication.API.Infra.Conveyor
{
    public record RequestExecutionParams(bool IsSessionLess = true);
}
