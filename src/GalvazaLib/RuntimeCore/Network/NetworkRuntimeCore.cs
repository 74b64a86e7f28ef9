/*
 * C runtime that opens a stream connection to a host and port and sends text over it.
 * rb_network_connect resolves the host with getaddrinfo and tries each address in turn, closing
 * each socket that fails to connect, so it returns the first connected descriptor or -1; it stops
 * early if a socket cannot be created. rb_network_send writes with dprintf and returns its byte
 * count.
 */
namespace RuntimeCore.Network
{
    class NetworkRuntimeCore() : CRuntimeCore(context => "#include <netdb.h>\n#include <sys/socket.h>\n#include <unistd.h>\n#include <stdio.h>", """
static int rb_network_connect(const char *host, int port) {
    struct addrinfo hints = { .ai_socktype = SOCK_STREAM }, *addresses, *address;
    char service[16];
    int connected = -1;
    snprintf(service, sizeof service, "%d", port);
    if (getaddrinfo(host, service, &hints, &addresses) != 0) return -1;
    for (address = addresses; address; address = address->ai_next) {
        connected = socket(address->ai_family, SOCK_STREAM, 0);
        if (connected < 0 || connect(connected, address->ai_addr, address->ai_addrlen) == 0) break;
        close(connected);
        connected = -1;
    }
    freeaddrinfo(addresses);
    return connected;
}
static int rb_network_send(int socket, const char *text) {
    return dprintf(socket, "%s", text);
}
""");
}
