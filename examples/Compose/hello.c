#include <stdio.h>

int main(void)
{
    double values[] = { 2, 4, 4, 4, 5, 5, 7, 9 };
    char line[64];
    snprintf(line, sizeof line, "%s %g", rb_args_get(0), rb_statistic_stddev(values, 8));
    rb_console_print(line);
    return 0;
}
