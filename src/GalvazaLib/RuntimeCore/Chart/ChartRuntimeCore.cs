/*
 * C runtime that prints the label, a space, then one # per unit of value, so rb_chart_bar("a", 3)
 * prints "a ###"; zero or less prints no marks.
 */
namespace RuntimeCore.Chart
{
    class ChartRuntimeCore() : CRuntimeCore(context => "#include <stdio.h>", """
static void rb_chart_bar(const char *label, int value) {
    printf("%s ", label);
    for (int unit = 0; unit < value; unit++) putchar('#');
    putchar('\n');
}
""");
}
