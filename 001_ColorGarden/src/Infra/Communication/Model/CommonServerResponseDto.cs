/*
 * JSON shapes of a server reply: a payload plus a service block, or a service block alone, each
 * carrying ErrorCode.
 */
namespace Infra.Communication.Model
{
    public class CommonServerResponseDto<T>
    {
        public T data;
        public ServiceResponseDto service;
    }

    public class CommonServerErrorResponseDto
    {
        public ServiceResponseDto service;
    }

    public class ServiceResponseDto
    {
        public long ErrorCode;
    }
}
