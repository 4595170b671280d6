/*
 * Stand-in for the two Win32 INI calls of kernel32 that src/Ini/IniFile.cs imports,
 * GetPrivateProfileString and WritePrivateProfileString, which Mono does not have.
 * The build compiles it into libkernel32.so beside ElroRel.exe, where Mono looks for "kernel32".
 * Sections and keys are matched without regard to case; values are kept as plain text.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_LINES 4096
#define LINE_SIZE 1024

static int read_lines(const char *path, char lines[][LINE_SIZE])
{
    FILE *file = fopen(path, "r");
    int count = 0;
    if (file == NULL)
        return 0;
    while (count < MAX_LINES && fgets(lines[count], LINE_SIZE, file) != NULL) {
        lines[count][strcspn(lines[count], "\r\n")] = '\0';
        count++;
    }
    fclose(file);
    return count;
}

static char *trim(char *text)
{
    char *end;
    while (isspace((unsigned char)*text))
        text++;
    end = text + strlen(text);
    while (end > text && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return text;
}

/* 1 when the line is the header of the named section. */
static int is_section(const char *line, const char *section)
{
    char copy[LINE_SIZE];
    char *name, *close;
    strcpy(copy, line);
    name = trim(copy);
    if (*name != '[' || (close = strchr(name, ']')) == NULL)
        return 0;
    *close = '\0';
    return strcasecmp(trim(name + 1), section) == 0;
}

/* The value of the line when it holds the key, else NULL; copy receives the changed line. */
static char *key_value(const char *line, const char *key, char *copy)
{
    char *equals;
    strcpy(copy, line);
    equals = strchr(copy, '=');
    if (equals == NULL)
        return NULL;
    *equals = '\0';
    return strcasecmp(trim(copy), key) == 0 ? trim(equals + 1) : NULL;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *retVal, int size, const char *filePath)
{
    static char lines[MAX_LINES][LINE_SIZE];
    char copy[LINE_SIZE];
    const char *value = def != NULL ? def : "";
    int count = read_lines(filePath, lines);
    int inSection = 0;
    int i;

    for (i = 0; i < count; i++) {
        char *found;
        if (trim(strcpy(copy, lines[i]))[0] == '[') {
            inSection = is_section(lines[i], section);
        } else if (inSection && (found = key_value(lines[i], key, copy)) != NULL) {
            value = found;
            break;
        }
    }
    if (size <= 0)
        return 0;
    strncpy(retVal, value, size - 1);
    retVal[size - 1] = '\0';
    return (int)strlen(retVal);
}

long WritePrivateProfileString(const char *section, const char *key, const char *val,
                               const char *filePath)
{
    static char lines[MAX_LINES + 2][LINE_SIZE];
    char copy[LINE_SIZE];
    int count = read_lines(filePath, lines);
    int sectionLine = -1;
    int insertAt = -1;
    int i;
    FILE *file;

    for (i = 0; i < count; i++) {
        if (trim(strcpy(copy, lines[i]))[0] == '[') {
            if (sectionLine >= 0)
                break;
            if (is_section(lines[i], section))
                sectionLine = insertAt = i;
        } else if (sectionLine >= 0) {
            if (key_value(lines[i], key, copy) != NULL) {
                snprintf(lines[i], LINE_SIZE, "%s=%s", key, val);
                insertAt = -2;
                break;
            }
            if (trim(copy)[0] != '\0')
                insertAt = i;
        }
    }
    if (sectionLine < 0) {
        snprintf(lines[count++], LINE_SIZE, "[%s]", section);
        insertAt = count - 1;
    }
    if (insertAt >= 0) {
        memmove(lines[insertAt + 2], lines[insertAt + 1], (size_t)(count - insertAt - 1) * LINE_SIZE);
        snprintf(lines[insertAt + 1], LINE_SIZE, "%s=%s", key, val);
        count++;
    }

    file = fopen(filePath, "w");
    if (file == NULL)
        return 0;
    for (i = 0; i < count; i++)
        fprintf(file, "%s\n", lines[i]);
    fclose(file);
    return 1;
}
