namespace Resources2
{
    /// <summary>
    /// The shortcut texts, reached under this second name; they are kept in StringTables.StringTable.
    /// </summary>
    public static class StringTable
    {
        public static string StringEntry107() => StringTables.StringTable.StringEntry107();
        public static string StringEntry357() => StringTables.StringTable.StringEntry357();
        public static string StringEntry358() => StringTables.StringTable.StringEntry358();
        public static string StringEntry359() => StringTables.StringTable.StringEntry359();
    }
}
