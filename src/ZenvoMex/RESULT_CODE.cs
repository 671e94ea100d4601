/*
 * Names the rcode values of a server reply: NONE is -1, SUCCESS is 0, and the errors follow in
 * order from 1 (ERROR_ALREADY) to 9 (ERROR_CLIENT_HASH).
 */
namespace ZenvoMex
{
    // The rcode of a server reply.
    public enum RESULT_CODE
    {
        NONE = -1,
        SUCCESS = 0,
        ERROR_ALREADY,
        ERROR_SERVER_MAINTANANCE,
        ERROR_DATA_FORMAT,
        ERROR_DATA_CRC32,
        ERROR_DATA_SEQNUM,
        ERROR_PARAM_MISSING,
        ERROR_USER_OVERLAPPED,
        ERROR_NEED_CLIENT_UPDATE,
        ERROR_CLIENT_HASH,
    }
}
