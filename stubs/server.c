/* Stand-in for the COM server behind FenvaLor's ITorlafenDirectEvents, which cannot be had
   here. One connectable object with plain COM vtables: IConnectionPointContainer and its one
   IConnectionPoint, which keeps the advised sinks. The exported torlafen_fire_* functions fire
   an event to every advised sink with the caller's values. Built as libtorlafen.so. */
#include <stddef.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef uint16_t *BSTR;
typedef struct { uint16_t vt, reserved[3]; void *data[2]; } VARIANT;

#define S_OK 0
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_POINTER ((HRESULT)0x80004003)
#define CONNECT_E_NOCONNECTION ((HRESULT)0x80040200)
#define CONNECT_E_ADVISELIMIT ((HRESULT)0x80040201)
#define MAX_SINKS 64

static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IConnectionPointContainer = {0xB196B284, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};
static const GUID IID_IConnectionPoint = {0xB196B286, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};
static const GUID IID_ITorlafenDirectEvents = {0xE3E3D289, 0x6675, 0x4C9B, {0x8B, 0x2C, 0x34, 0xDE, 0xC4, 0x6B, 0x05, 0xAE}};

typedef struct Unknown { const struct UnknownVtbl *vtbl; } Unknown;
typedef struct UnknownVtbl {
	HRESULT (*QueryInterface)(Unknown *self, const GUID *iid, void **out);
	uint32_t (*AddRef)(Unknown *self);
	uint32_t (*Release)(Unknown *self);
} UnknownVtbl;

/* ITorlafenDirectEvents as the sink implements it. */
typedef struct Sink { const struct SinkVtbl *vtbl; } Sink;
typedef struct SinkVtbl {
	UnknownVtbl unknown;
	HRESULT (*OnConnectionChanged)(Sink *self, int32_t a);
	HRESULT (*OnTableChanged)(Sink *self, BSTR a, BSTR b, VARIANT c, VARIANT d);
	HRESULT (*OrderConfirmed)(Sink *self, int32_t a, int32_t b, BSTR c, int32_t d);
} SinkVtbl;

typedef struct Server {
	const void *container; /* IConnectionPointContainer: the server's identity */
	const void *point;     /* IConnectionPoint */
	uint32_t refs;
	uint32_t next_cookie;
	Unknown *sinks[MAX_SINKS];
	uint32_t cookies[MAX_SINKS];
} Server;

#define FROM_CONTAINER(p) ((Server *)(p))
#define FROM_POINT(p) ((Server *)((char *)(p) - offsetof(Server, point)))

static uint32_t server_add_ref(Server *s) { return ++s->refs; }

static uint32_t server_release(Server *s)
{
	uint32_t refs = --s->refs;
	if (refs == 0) {
		for (int i = 0; i < MAX_SINKS; i++)
			if (s->sinks[i]) s->sinks[i]->vtbl->Release(s->sinks[i]);
		free(s);
	}
	return refs;
}

static HRESULT not_implemented() { return E_NOTIMPL; }

/* Each of the two interfaces answers IUnknown and its own IID with itself. */
static HRESULT query_interface(void *self, Server *s, const GUID *own, const GUID *iid, void **out)
{
	if (!out) return E_POINTER;
	if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) && memcmp(iid, own, sizeof(GUID))) {
		*out = NULL;
		return E_NOINTERFACE;
	}
	*out = self;
	server_add_ref(s);
	return S_OK;
}

static HRESULT container_query_interface(void *self, const GUID *iid, void **out)
{
	return query_interface(self, FROM_CONTAINER(self), &IID_IConnectionPointContainer, iid, out);
}
static uint32_t container_add_ref(void *self) { return server_add_ref(FROM_CONTAINER(self)); }
static uint32_t container_release(void *self) { return server_release(FROM_CONTAINER(self)); }

static HRESULT container_find_connection_point(void *self, const GUID *iid, void **out)
{
	if (!out) return E_POINTER;
	if (memcmp(iid, &IID_ITorlafenDirectEvents, sizeof(GUID))) {
		*out = NULL;
		return CONNECT_E_NOCONNECTION;
	}
	*out = &FROM_CONTAINER(self)->point;
	server_add_ref(FROM_CONTAINER(self));
	return S_OK;
}

static const void *container_vtbl[] = {
	container_query_interface, container_add_ref, container_release,
	not_implemented /* EnumConnectionPoints */, container_find_connection_point,
};

static HRESULT point_query_interface(void *self, const GUID *iid, void **out)
{
	return query_interface(self, FROM_POINT(self), &IID_IConnectionPoint, iid, out);
}
static uint32_t point_add_ref(void *self) { return server_add_ref(FROM_POINT(self)); }
static uint32_t point_release(void *self) { return server_release(FROM_POINT(self)); }

static HRESULT point_advise(void *self, Unknown *sink, uint32_t *cookie)
{
	Server *s = FROM_POINT(self);
	if (!sink || !cookie) return E_POINTER;
	for (int i = 0; i < MAX_SINKS; i++) {
		if (!s->sinks[i]) {
			sink->vtbl->AddRef(sink);
			s->sinks[i] = sink;
			s->cookies[i] = *cookie = ++s->next_cookie;
			return S_OK;
		}
	}
	*cookie = 0;
	return CONNECT_E_ADVISELIMIT;
}

static HRESULT point_unadvise(void *self, uint32_t cookie)
{
	Server *s = FROM_POINT(self);
	for (int i = 0; i < MAX_SINKS; i++) {
		if (s->sinks[i] && s->cookies[i] == cookie) {
			Unknown *sink = s->sinks[i];
			s->sinks[i] = NULL;
			sink->vtbl->Release(sink);
			return S_OK;
		}
	}
	return CONNECT_E_NOCONNECTION;
}

static const void *point_vtbl[] = {
	point_query_interface, point_add_ref, point_release,
	not_implemented /* GetConnectionInterface */, not_implemented /* GetConnectionPointContainer */,
	point_advise, point_unadvise, not_implemented /* EnumConnections */,
};

/* Returns the server's IUnknown with one reference, which the caller owns. */
void *torlafen_create(void)
{
	Server *s = calloc(1, sizeof(Server));
	if (!s) return NULL;
	s->container = container_vtbl;
	s->point = point_vtbl;
	s->refs = 1;
	return s;
}

/* Calls each advised sink that answers ITorlafenDirectEvents; returns how many it called. */
#define FIRE(server, call) \
	Server *s = FROM_CONTAINER(server); \
	int called = 0; \
	for (int i = 0; i < MAX_SINKS; i++) { \
		Sink *sink; \
		if (s->sinks[i] && s->sinks[i]->vtbl->QueryInterface(s->sinks[i], &IID_ITorlafenDirectEvents, (void **)&sink) == S_OK) { \
			sink->vtbl->call; \
			sink->vtbl->unknown.Release((Unknown *)sink); \
			called++; \
		} \
	} \
	return called;

int torlafen_fire_connection_changed(void *server, int32_t a) { FIRE(server, OnConnectionChanged(sink, a)) }
int torlafen_fire_table_changed(void *server, BSTR a, BSTR b, VARIANT c, VARIANT d) { FIRE(server, OnTableChanged(sink, a, b, c, d)) }
int torlafen_fire_order_confirmed(void *server, int32_t a, int32_t b, BSTR c, int32_t d) { FIRE(server, OrderConfirmed(sink, a, b, c, d)) }
