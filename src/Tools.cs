public class Tools {
    // the lines of a text, split on \r\n, \n or \r, empty lines left out
    public static string[] splitStrByLine(string str) {
        return str.Split(new string[] { "\r\n", "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries);
    }
}
