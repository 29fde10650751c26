/*
 * Transliterates Cyrillic letters to Latin ones, copying every other character unchanged; null
 * gives null.
 */
using System;
namespace Welnolin.SmartCitySpace.Localization
{
    public static class Latinizer
    {
        const string ABC="QWERTYUIOPASDFGHJKLZXCVBNM";
        public static string Simple(string input)
        {
            if(input==null){return null;}
            char c,p,U;
            string o="";
            Int32 l=input.Length;
            // The trailing space lets input[i+1] serve as the look-ahead p even for the last
            // character, and since the loop stops at the original length the space is never
            // output.
            input+=" ";
            bool upper;
            for (Int32 i=0;i<l;i++)
                {
                    c=input[i]; p=input[i+1];
                    if(!Char.IsLetter(c)) { o+=c.ToString();continue;}
                    upper= Char.IsUpper(c); U=Char.ToUpper(c);
                    if(ABC.IndexOf(c)>=0) {o+=c.ToString(); continue;}
                    String r="";
                    switch (U) {
                        case 'А': r="a"; break; case 'Б': r="b"; break; case 'В': r="v"; break; case 'Г': r="g"; break; case 'Д': r="d"; break;
                        case 'Е': r="e"; break; case 'Ё': r="yo"; break; case 'Ж': r="j"; break; case 'З': r="z"; break; case 'И': r="i"; break;
                        case 'Й': r="y"; break; case 'К': r="k"; break; case 'Л': r="l"; break; case 'М': r="m"; break; case 'Н': r="n"; break;
                        case 'О': r="o"; break; case 'П': r="p"; break; case 'Р': r="r"; break; case 'С': r="s"; break; case 'Т': r="t"; break;
                        case 'У': r="u"; break; case 'Ф': r="f"; break; case 'Х': r="h"; break; case 'Ц': r="c"; break; case 'Ч': r="ch"; break;
                        // Soft and hard signs map to an empty string and are dropped.
                        case 'Ш': r="sh"; break; case 'Щ': r="sch"; break; case 'Ь': r=""; break; case 'Ы': r="y"; break; case 'Ъ': r=""; break;
                        case 'Э': r="e"; break; case 'Ю': r="yu"; break; case 'Я': r="ya"; break;
                        // Characters with no mapping, Latin letters included, are copied as they
                        // are.
                        default:   o+=c.ToString();continue;
                    }
                    // Capitals keep their case: one-letter results are upper-cased, and longer
                    // ones are fully upper-cased when the next character is upper case or the
                    // letter ends the text, else only their first letter is. "ЩИ" gives "SCHI" and
                    // "Щи" gives "Schi".
                    if(r!=""&upper){
                        if(r.Length<2||Char.IsUpper(p)){ r=r.ToUpper();}
                        else if((i+1)==l){r=r.ToUpper();}
                        else{ r=r.Substring(0,1).ToUpper()+r.Substring(1);} }
                    o+=r;
                }
            return o;
        }
    }
}
