/*
 * Three token kinds, Code, Eval and Text, numbered 0 to 2.
 */
namespace TemplateEngine
{
    public enum TokenType
    {
        Code,
        Eval,
        Text
    }
}
