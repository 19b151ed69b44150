/* Stand-in for DispatchQueue.dll, the native ping queue that BGAHelperLib's DispatchQueue
 * class loads; built as an ELF shared object under that name. Pings are kept in memory and
 * saved to the queue's file, one a line. The telemetry service can't be had here, so
 * DispatchQueueData "sends" the saved pings by appending them, with the sender, to
 * "<file>.sent". Strings arrive as UTF-16 (LPWStr). */
#include <stdio.h>
#include <string.h>
#include <sys/types.h>
#include "utf16.h"

typedef struct {
    char *file;
    char **pings;
    size_t count;
} Queue;

/* The file of the queue created last, which DispatchQueueData sends from. */
static char *current_file;

static void clear(Queue *q)
{
    for (size_t i = 0; i < q->count; i++)
        free(q->pings[i]);
    free(q->pings);
    q->pings = NULL;
    q->count = 0;
}

static void push(Queue *q, char *ping)
{
    q->pings = realloc(q->pings, (q->count + 1) * sizeof *q->pings);
    q->pings[q->count++] = ping;
}

/* Calls each(line, arg) for each line of the file; a missing file has none. */
static void read_lines(const char *file, void (*each)(char *, void *), void *arg)
{
    FILE *f = fopen(file, "r");
    char *line = NULL;
    size_t size = 0;
    ssize_t n;
    if (!f)
        return;
    while ((n = getline(&line, &size, f)) > 0) {
        if (line[n - 1] == '\n')
            line[--n] = 0;
        if (n)
            each(line, arg);
    }
    free(line);
    fclose(f);
}

static void push_copy(char *line, void *q)
{
    push(q, strdup(line));
}

Queue *CreateDispatchQueue(const uint16_t *fileName)
{
    Queue *q = calloc(1, sizeof *q);
    q->file = from_utf16(fileName, 1);
    free(current_file);
    current_file = strdup(q->file);
    return q;
}

/* Fails when the queue can't keep its file, such as in a folder that doesn't exist. */
int InitializeDispatchQueue(Queue *q)
{
    FILE *f;
    if (!q || !(f = fopen(q->file, "a")))
        return 0;
    fclose(f);
    clear(q);
    read_lines(q->file, push_copy, q);
    return 1;
}

void PushToDispatchQueue(Queue *q, const uint16_t *pingData)
{
    if (q && pingData)
        push(q, from_utf16(pingData, 0));
}

void SaveDispatchQueue(Queue *q)
{
    FILE *f;
    if (!q || !(f = fopen(q->file, "w")))
        return;
    for (size_t i = 0; i < q->count; i++)
        fprintf(f, "%s\n", q->pings[i]);
    fclose(f);
}

void ClearDispatchQueue(Queue *q)
{
    if (q)
        clear(q);
}

void DisposeDispatchQueue(Queue *q)
{
    if (!q)
        return;
    clear(q);
    free(q->file);
    free(q);
}

typedef struct {
    FILE *out;
    const char *sender;
} Sending;

static void send_line(char *line, void *arg)
{
    Sending *s = arg;
    fprintf(s->out, "%s\t%s\n", s->sender, line);
}

void DispatchQueueData(const uint16_t *sender)
{
    Sending s;
    FILE *f;
    if (!current_file)
        return;
    char *sent = malloc(strlen(current_file) + 6);
    sprintf(sent, "%s.sent", current_file);
    s.out = fopen(sent, "a");
    s.sender = sender ? from_utf16(sender, 0) : strdup("");
    if (s.out) {
        read_lines(current_file, send_line, &s);
        fclose(s.out);
        if ((f = fopen(current_file, "w")))
            fclose(f);
    }
    free((char *)s.sender);
    free(sent);
}
