/*
 * Translates formula text into BIFF8-style RPN token bytes and back, evaluates those bytes against
 * worksheet cells, and rewrites or inspects them. StringToRPN drives Parse, a shunting-yard pass
 * that writes operands straight to the output and holds operators on a byte stack fenced by
 * brackets and argument marks. Parse calls itself for function arguments, IF branches and sheet
 * references, and adds entries to the workbook's _3DRefs list for the latter. RPNToString rebuilds
 * infix order through RPNToInfN, and Calculate runs the postfix bytes on a value stack. The other
 * methods walk the same token layout, stepping over each payload by token id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Globalization;

namespace Docs.Excel {    
    /// <summary>
    /// Holds only static members and no fields, so every call works on the arrays and worksheet
    /// objects passed in; the workbook lists it touches (_3DRefs, defineCellNameList, _Worksheets)
    /// are the only state shared between calls.
    /// </summary>
    internal class FormulaParser{
        
        
        /// <summary>
        /// Passing a null Func means no argument position is known, so GetIDOfRef gives every
        /// reference token the value class (0x40 added, for example 0x44 for a single cell). The
        /// argument count Parse reports is discarded here, since a whole formula has no enclosing
        /// call to check it against.
        /// </summary>
        public static byte[] StringToRPN (string Formula, ExcelWorksheet WSheet){
            byte Count;
            return Parse (Formula, WSheet, null, out Count);
        }

        #region Converting

        
        /// <summary>
        /// Operand tokens are appended to RPN as soon as they are read, while operators wait on the
        /// byte stack until something of looser binding, a ';', a ')' or the end forces them out.
        /// Func is the function whose argument list is being parsed; it supplies each reference's
        /// operand class by argument position. Count returns the arguments seen so the caller can
        /// check them against the function's limits and write the count into a tFuncVar token.
        /// </summary>
        private static byte[] Parse (string Formula, ExcelWorksheet WSheet, 
            Function Func, out byte Count){
            
            // Operand keeps its text from one token to the next, and several branches use its
            // length to move i past the token they just consumed.
            string Operand = "";
            char DecimalSeparator;            
            // Holds operator ids not yet written, plus 0x15 for an open bracket and 0x17 for an
            // argument separator. Both act as fences that SetOrerators and the precedence loop
            // never pop past, so operators of one argument or bracket are never mixed with those
            // outside it.
            Stack<byte> stack = new Stack<byte>();
            // Collects the token bytes in output order; every multi-byte value is added through
            // AddBytes, so it is laid out the way BitConverter reads it back in the other methods.
            List<byte> RPN = new List<byte>();
            // Counts the ';' separators seen at this level and is used by GetIDOfRef and
            // GetIDOfRefErr as the index into Func.ParamClass, so each reference gets the class of
            // the argument it sits in.
            byte ArgumentsCount = 0;
            //Replace comma separator.
            Formula = CommaToSemicolon (Formula);

            CultureInfo numinfo = new CultureInfo ("en-US", false);            
            DecimalSeparator = Convert.ToChar (numinfo.NumberFormat.NumberDecimalSeparator);                        

            // For a variable-argument function the count is written into the tFuncVar token as it
            // stands, so it starts at 1 for the first argument, which has no ';' before it.
            // Example: SUM(1;2;3) has two separators, giving 1 + 2 = 3.
            if (Func!= null && Func.IsFuncVar == true) ArgumentsCount = 1;

            // Each branch consumes one whole token and leaves i on its last character, so the
            // loop's own i++ lands on the first character of the next token; branches that end
            // with continue rely on the same rule.
            for (int i = 0; i < Formula.Length; i++) {
                char ch = Formula [i];                
                
                // A number runs from this digit while digits or '.' follow; the first other
                // character ends it, and reaching the end of the text takes the rest. Example: in
                // "12.5+1" the operand is "12.5" and scanning resumes at '+'.
                if (Functions.IsNumber(ch)) {
                    //Begin of number.
                    
                    //Find to and calculate length of number.
                    for (int j = i + 1; j <= Formula.Length; j++) {
                        // A minus sign is never part of the number text, because '-' is handled as
                        // a unary or binary operator, so the operand scanned here is always
                        // unsigned.
                        if (j < Formula.Length) {
                            ch = Formula [j];
                            
                            if (Functions.IsNumber(ch) | ch == DecimalSeparator |
                                j == Formula.Length) {
                                continue;
                            }
                            else {
                                
                                Operand = Formula.Substring (i, j - i);
                                break;
                            }
                        }
                        else {
                            Operand = Formula.Substring (i, j - i);
                            break;
                        }
                    }

                    //Add containing of number to RPN code.
                    if (Functions.IsNumber(Operand)) {
                        short val;

                        // Values that fit a short become tInt (30, 0x1E) with 2 payload bytes;
                        // anything larger or with a fraction becomes tNum (31, 0x1F) with an
                        // 8-byte double. Example: "7" gives 1E 07 00, while "40000" exceeds 32767
                        // and is written as a tNum.
                        if (short.TryParse (Operand, out val )){                            
                            RPN.Add (30);
                            AddBytes (ref RPN, val);
                        }
                        else {                           
                            RPN.Add (31);
                            AddBytes (ref RPN, Convert.ToDouble (Operand, numinfo));                            
                        }
                    }
                    else if (Functions.IsDouble(Operand)) {                        
                        RPN.Add (31);
                        AddBytes (ref RPN, Convert.ToDouble (Operand, numinfo));
                    }
                    else {
                        // Text that neither the integer nor the double test accepts stops parsing
                        // with FormulaException.
                        throw new FormulaException ("Error in the formula string.");
                    }

                    // Converting a string to a string returns the same text, so this moves i
                    // forward by the number's length less one, onto its last character.
                    i = i + Convert.ToString(Operand, numinfo).Length - 1;

                    if (stack.Count > 0) {
                        if (stack.Peek ().ToString () == "_-") {
                            RPN.Add (19);
                            stack.Pop ();
                        }

                        if (stack.Peek ().ToString () == "_+") {
                            RPN.Add (18);
                            stack.Pop ();
                        }
                    }
                }else if(ch == ';'){                    
                    // A ';' ends an argument: the operators of the finished argument are written
                    // out back to the previous mark, which SetOrerators pops and drops, the count
                    // rises, and a fresh 0x17 mark is pushed so operators of the next argument
                    // cannot pop anything from this one.
                    SetOrerators (ref stack, ref RPN);                        
                    ArgumentsCount++;
                    stack.Push (23);
                }
                //Check on operators.
                else if (Functions.IsOperator(ch)) {
                    //Begin of operator.
                    
                    if (ch == '<' | ch == '>' | ch == '=') {
                        //Two-character.
                        string Operator;
                        // Comparison operators may be two characters ("<=", ">=", "<>"); the pair
                        // is taken whenever the next character is also '<', '>' or '=', and
                        // GetOperatorID maps the text to its id.
                        if (Formula [i + 1] == '>' | Formula [i + 1] == '<' |
                            Formula [i + 1] == '=') 
                            Operator = Formula.Substring (i, 2);
                        else
                            Operator = Convert.ToString (ch, numinfo);

                        // Comparisons bind most loosely, so everything pending back to the last
                        // fence is written before the comparison is pushed. Example: in "A1+1>2"
                        // the '+' is output before '>' goes on the stack, giving A1 1 + 2 >.
                        SetOrerators (ref stack, ref RPN);
                        stack.Push (Functions.GetOperatorID (Operator));
                        
                        // Moves i onto the second character of a two-character operator, so the
                        // loop's i++ does not read it again as a new operator.
                        i = i + Operator.Length - 1;
                    }
                    else {
                        //Single-character.
                        Operand = Formula.Substring (i, 1);                        
                        i = i + Operand.Length - 1;

                        // A percent after ')' waits on the stack so it applies to the whole
                        // bracket once tParen is written; after a plain operand, tPercent (20,
                        // 0x14) is added at once, because that operand is already the last thing
                        // in RPN. Example: "50%" gives 1E 32 00 14.
                        if(ch == '%'){
                            if(Formula[i - 1] == ')')
                                stack.Push (Functions.GetOperatorID (Operand));
                            else
                                RPN.Add (20);
                        }
                        else {
                                                        
                            //Replaces a unary on a binary operator.
                            if (ch == '-' || ch == '+') {
                                // A '+' or '-' is unary at the very start or right after another
                                // operator, '(' or ';', and is then looked up as "_+" or "_-".
                                // Example: in "2*-3" the minus is unary, in "2-3" it stays binary.
                                if (i > 0) {
                                    if ((Functions.IsOperator (Formula [i - 1]) | Formula [i-1] == '(' | Formula [i-1] == ';') & Formula [i-1] != ')') {
                                        
                                        if (ch == '-') Operand = "_-";
                                        else Operand = "_+";
                                    }
                                }
                                else {
                                    if (ch == '-') Operand = "_-";
                                    else Operand = "_+";
                                }
                            }

                            // A closing bracket writes out everything back to the matching open
                            // bracket, then adds tParen so RPNToInfN and RPNToString can restore
                            // the brackets when the formula is turned back into text.
                            if (ch == ')') SetOrerators (ref stack, ref RPN, true);
                            else if (stack.Count > 0) {
                                // A result of -1 means the new operator binds tighter than the
                                // stack top, or the top is an open bracket, so it is simply pushed
                                // and will be written first. Example: "1+2*3" pushes '*' over '+'
                                // and finally gives 1 2 3 * +.
                                if (GetPriorityOfOperator 
                                    (Functions.GetOperatorID(Operand), stack) == -1) {                                    
                                    stack.Push (Functions.GetOperatorID (Operand));
                                }
                                else {
                                    // Only the stacked operators that bind at least as tightly leave the
                                    // stack; a unary operator comes before its operand and takes none off.
                                    while (Operand[0] != '_' && stack.Count > 0 && stack.Peek () != 0x17 &&
                                        GetPriorityOfOperator (Functions.GetOperatorID (Operand), stack) != -1)
                                        RPN.Add (stack.Pop ());
                                    // After the tighter or equal operators have left, the new one
                                    // goes on top. Example: in "1*2+3" the '+' first pops '*', so
                                    // the output reads 1 2 * 3 +.
                                    stack.Push (Functions.GetOperatorID (Operand));
                                }
                            }
                            else stack.Push (Functions.GetOperatorID (Operand));
                        }
                    }                    
                }
                //Begin of string.
                else if (ch == '"') {
                    //Search end of a string.
                    for (int j = i + 1; j < Formula.Length; j++) {
                        // The string text is everything between this quote and the next one; the
                        // quotes themselves are not part of Operand.
                        if (Formula [j] == '"') {
                            Operand = Formula.Substring (i + 1, j - i - 1);
                            break;
                        }
                    }
                   
                    // tStr as BIFF8 holds it: the character count, then 0 for one byte a character
                    // (Latin-1) or 1 for two (UTF-16), then the characters; at most 255 of them.
                    if (Operand.Length > 255) {
                        throw new FormulaException ("Error in the formula string. Text longer than 255 characters.");
                    }
                    // Wide is set as soon as any character lies above 0xFF, which the one-byte
                    // Latin-1 form cannot hold. Example: "abc" stays narrow and gives 17 03 00 61
                    // 62 63.
                    bool Wide = false;
                    foreach (char c in Operand) {
                        if (c > 0xFF) Wide = true;
                    }
                    RPN.Add (23);
                    RPN.Add ((byte)Operand.Length);
                    RPN.Add ((byte)(Wide ? 1 : 0));
                    
                    // Code page 28591 writes one byte per character and Encoding.Unicode two bytes
                    // per character, little-endian. The count byte is always characters, so
                    // readers shift it left by the flag bit to get bytes: two wide characters give
                    // count 2 and 4 character bytes. After the bytes are added, i is set onto the
                    // closing quote.
                    Encoding enc = Wide ? Encoding.Unicode : Encoding.GetEncoding (28591);
                    byte[] bytes = enc.GetBytes (Operand);
                    for (int j = 0; j < bytes.Length; j++) {
                        RPN.Add (bytes [j]);
                    }

                    //Skip end of the a string.
                    i = i + Operand.Length + 1;

                }                
                //Begin of group brackets.
                else if (ch == '(') {
                    // Pushes 21 (0x15) as an open-bracket fence; it stays until a ')' pops it
                    // through SetOrerators.
                    stack.Push (21);
                }
                else if (ch == '#' && Formula.Substring (i,5) == "#REF!") {
                    // A literal "#REF!" becomes an error reference token whose payload stays all
                    // zero. When a ':' follows it, the area form with id 0x0B and 9 bytes is used,
                    // otherwise the single form with id 0x0A and 5 bytes; GetIDOfRefErr adds the
                    // class bits.
                    char PrevChar = '\0';
                    char NextChar = '\0';
                    if (i > 0) PrevChar = Formula[i-1]; 
                    if (i + 5 < Formula.Length) NextChar = Formula[i+5];
                    
                    if(NextChar == ':'){
                        RPN.AddRange (GetIDOfRefErr(Func, ArgumentsCount, true, PrevChar, NextChar));
                    }
                    else{
                         RPN.AddRange (GetIDOfRefErr(Func, ArgumentsCount, false, PrevChar, NextChar));
                         
                    }
                    // Adding 4 leaves i on the '!' of the five-character "#REF!", and the loop's
                    // increment moves past it.
                    i = i + 4;
                }
                //Check on sheet.
                else if (ch == '\'') {
                    // Handles a quoted sheet or sheet range such as 'Sheet1:Sheet3'!A1. Every name
                    // must exist, otherwise parsing stops with an exception. The reference after
                    // '!' is parsed alone and then turned into a 3D token that carries IndRef.
                    short IndRef = 0 ;
                    for (int j = i + 1; j < Formula.Length; j++) {
                        if (Formula [j] == '\'') {
                            Operand = Formula.Substring (i + 1, j - i - 1);
                            string[] WsheetRange = Operand.Split (':');
                            for (int k = 0; k < WsheetRange.Length; k++) {
                                if (!Functions.IsWorsheetName (WsheetRange [k], WSheet)) {
                                    throw new Exception ("Error in the formula string.");
                                }
                            }

                            // The value Add returns is taken as the new entry's index; the Supbook
                            // index then goes into the RefStructures entry added below.
                            short SupbookInd = (short)WSheet.ParentWbook._3DRefs.Add (
                                new Supbook(WSheet.ParentWbook._Worksheets.Count));

                            // The first name gives the first sheet and the loop leaves the last
                            // name's index in LastSheetIndex, so for a single sheet both are the
                            // same.
                            byte FirstSheetIndex = (byte)WSheet.ParentWbook._Worksheets.GetIndex (WsheetRange[0]);
                            byte LastSheetIndex = 0;
                            for (int k = 0; k < WsheetRange.Length; k++) {
                                LastSheetIndex = (byte)WSheet.ParentWbook._Worksheets.GetIndex (WsheetRange[k]);
                            }


                            // IndRef is the position of this first/last sheet entry in _3DRefs;
                            // GetIDOf3DRef writes it as the two bytes after the 3D token id, and
                            // RPNToString and Calculate look it up again through GetExternSheet.
                            IndRef = (short)WSheet.ParentWbook._3DRefs.Add (new RefStructures (
                                SupbookInd, FirstSheetIndex, LastSheetIndex));
                            
                            

                            // Moves i past the quoted text and both quotes, onto the character
                            // after the closing quote, which is normally '!'.
                            i = i + Operand.Length + 2;
                            break;
                        }
                    }

                    // Scans past the '!' for the cell text, which may hold uppercase letters, '$',
                    // digits and ':'. It is parsed as if it were on the current sheet, then
                    // GetIDOf3DRef turns the tRef or tArea into tRef3d or tArea3d.
                    for (int k = i + 1; k < Formula.Length; k++) {
                        ch = Formula[k];
                        if ((ch >= 'A' & ch <= 'Z') | ch == '$') {
                            for (int j = k + 1; j < Formula.Length; j++) {
                                char c = Formula[j]; 
                                if(!Functions.IsNumber(c) && c != ':' & !(c >= 'A' & c <= 'Z') & c != '$') {
                                    Operand = Formula.Substring (k, j - k);
                                    break;
                                }
                                else if(j == Formula.Length - 1){
                                    Operand = Formula.Substring (k, j - k+1);
                                    break;
                                }
                            }

                            byte[] RefRPN;
                            byte RefCount;
                            RefRPN = Parse (Operand, WSheet, Func, out RefCount);
                            // The recursive call keeps Func, so the 2D token already carries the
                            // class of this argument and GetIDOf3DRef keeps that class in the 3D
                            // id.
                            RefRPN = GetIDOf3DRef (RefRPN, IndRef);
                            
                            foreach (byte c in RefRPN) {
                                RPN.Add (c);
                            }

                            // Leaves i on the last character of the reference text; break then
                            // ends the scan for it.
                            i = i + Operand.Length;
                            break;
                        }
                    }

                }
                //Begin of cell name or function.
                else if ((ch >= 'A' & ch <= 'Z') |
                    ch == '$' | (ch >= 'a' & ch <= 'z')) {

                    //Search end.
                    for (int j = i + 1; j < Formula.Length; j++) {
                        // An identifier runs over letters, digits, '$' and '.', so "SUM(" yields
                        // "SUM" and "A1:B2" yields "A1"; the ':' part of a range is picked up
                        // later in the reference branch.
                        char c = Formula[j]; 
                        if ((c < '0' | c > '9') & (c < 'A' | c > 'Z') & c != '$' & 
                            (c < 'a' | c > 'z') && c != '.') {
                            Operand = Formula.Substring (i, j - i);
                            break;
                        }
                        else if (j == Formula.Length-1) {
                            Operand = Formula.Substring (i, j - i+1);
                            break;
                        }
                    }
                    
                    // FollowingChar tells a function call from a name: only a function name
                    // directly followed by '(' is parsed as a call.
                    char FollowingChar = '\0';
                    if ((i + Operand.Length) < Formula.Length) 
                        FollowingChar = Formula [i + Operand.Length];

                    // Function calls take the arguments between their own brackets and parse them
                    // in a recursive call, so these brackets never reach the operator stack and
                    // produce no tParen.
                    if (Functions.IsFunction(Operand) & FollowingChar == '(') {
                        byte FuncArgumentsCount;
                        // The function with id 1 gets its own layout with tAttr jump tokens,
                        // compared by both its local and its standard name in upper case.
                        Function FuncIF = Functions.GetFunction (1);
                        if (Operand.ToUpper () == FuncIF.LocalName || Operand.ToUpper () == FuncIF.Name) {
                            // i + 2 is the bracket after the two-letter name, and the content runs
                            // to the matching ')'.
                            string IfArguments = GetBracketContent (Formula, i + 2);
                            byte BracketDepth = 0;
                            int pos = 0;
                            List<string> IfArgs = new List<string> ();
                            
                            // Arguments are split at ';' or ',' only at bracket depth 0, so
                            // IF(A1;SUM(1;2);0) yields three arguments; the last one is added when
                            // j reaches the end.
                            for (int j = 0; j <= IfArguments.Length; j++) {
                                if (j == IfArguments.Length) {
                                    IfArgs.Add (IfArguments.Substring (pos, j - pos));
                                    break;
                                }
                                if (IfArguments [j] == '(') BracketDepth++;
                                if (IfArguments [j] == ')') BracketDepth--;
                                if (IfArguments [j] == ';' || IfArguments[j] == ',') {
                                    if(BracketDepth == 0) {
                                        IfArgs.Add (IfArguments.Substring (pos, j - pos));
                                        pos = j+1;
                                    }
                                }
                            }                            
                            // The argument count is checked against the minimum and maximum the
                            // function entry declares before any argument is parsed.
                            if (IfArgs.Count < FuncIF.NumOfArgMin || IfArgs.Count > FuncIF.NumOfArgMax)
                                throw new FormulaException ("Error in the formula string. Wrong number of arguments of " + Operand + ".");
                            // Each argument is parsed separately with a FunctionIF context, which
                            // supplies the operand classes for references inside the IF arguments.
                            byte[] ConditionRPN = Parse (IfArgs[0], WSheet, new FunctionIF
                                (Functions.LocId), out FuncArgumentsCount);
                            byte[] TrueRPN = Parse (IfArgs[1], WSheet, new FunctionIF
                                (Functions.LocId), out FuncArgumentsCount);

                            byte[] FalseRPN = new byte[0];
                            if (IfArgs.Count == 3) {
                                FalseRPN = Parse (IfArgs[2], WSheet, new FunctionIF
                                (Functions.LocId), out FuncArgumentsCount);
                            }

                            // The output is laid out as: condition, tAttrIf, true branch,
                            // tAttrSkip, then, when present, false branch and a second tAttrSkip,
                            // and finally the tFuncVar call.
                            for (int j = 0; j < ConditionRPN.Length; j++) {
                                RPN.Add (ConditionRPN[j]);
                            }

                            // The tAttrIf offset is the true branch plus the 4-byte skip token
                            // after it, so the jump lands on the false branch. Example: a true
                            // branch "1" is 3 bytes, giving 7.
                            RPN.Add (25);
                            RPN.Add (0x02);
                            AddBytes (ref RPN, (short)(TrueRPN.Length+4));
                            for (int j= 0; j < TrueRPN.Length; j++) {
                                RPN.Add (TrueRPN[j]);
                            }
                            // This skip follows the true branch and jumps over the rest of the
                            // call.
                            RPN.Add (25);
                            RPN.Add (0x08);
                            // The value is the bytes to skip less one: with a false branch,
                            // FalseRPN plus its own 4-byte skip plus the 4-byte tFuncVar, less
                            // one, hence +7; without it only the tFuncVar, 4 - 1 = 3. Example:
                            // false branch "2" of 3 bytes gives 10.
                            if(IfArgs.Count == 3)
                                AddBytes (ref RPN, (short)(FalseRPN.Length + 7));
                            else AddBytes (ref RPN, (short)(FalseRPN.Length + 3));
                            
                            if (IfArgs.Count == 3) {
                                for (int j = 0; j < FalseRPN.Length; j++) {
                                    RPN.Add (FalseRPN[j]);
                                }
                                // The skip after the false branch covers only the 4-byte tFuncVar,
                                // written by the same rule as 4 - 1 = 3.
                                RPN.Add (25);
                                RPN.Add (0x08);
                                AddBytes (ref RPN, (short)3);
                            }

                            // The call is a tFuncVar (34, 0x22) with the argument count and id
                            // bytes 01 00, the same id 1 fetched above, so Calculate pops one
                            // value for each argument.
                            RPN.Add (34);
                            RPN.Add ((byte)IfArgs.Count);
                            RPN.Add (0x01);
                            RPN.Add (0x00);
                            // "IF(" plus the content plus ")" is the content length plus 4
                            // characters from i, so this leaves i on the closing bracket for the
                            // loop's increment.
                            i = i + IfArguments.Length + 3;
                            continue;
                        }

                        // The text between the function's own brackets is parsed with that
                        // function as context, so each reference gets the class its argument
                        // position requires; the count it returns is checked and written below.
                        string ArgumentsText = GetBracketContent (Formula, i + Operand.Length);
                        RPN.AddRange ( 
                                Parse (ArgumentsText, WSheet, 
                                Functions.GetFunction(Operand), out FuncArgumentsCount)
                                );
                        // Parse counts a fixed function's arguments from 0 and a variable one's from 1.
                        Function Called = Functions.GetFunction (Operand);
                        int Given = ArgumentsText.Trim ().Length == 0 ? 0 : (Called.IsFuncVar ? FuncArgumentsCount : FuncArgumentsCount + 1);
                        if (Given < Called.NumOfArgMin || Given > Called.NumOfArgMax)
                            throw new FormulaException ("Error in the formula string. Wrong number of arguments of " + Operand + ".");

                        

                        bool IsAttrSum = false;
                        // When SUM's argument count from Parse is 1, the call is written as the
                        // 4-byte tAttrSum 19 10 00 00 instead of a function token. Calculate then
                        // pops one operand for it, and RPNToString prints it as SUM.
                        Function FuncSUM = Functions.GetFunction (4);
                        if (Operand.ToUpper() == FuncSUM.LocalName | Operand.ToUpper() == FuncSUM.Name){
                            if(FuncArgumentsCount == 1){
                                RPN.Add(25);
                                RPN.Add(0x10);
                                RPN.Add(0);
                                RPN.Add(0);
                                IsAttrSum = true;
                            }
                            
                        }
                        

                        if (!IsAttrSum) {
                            // GetIDOfRetFunc chooses tFunc (base 0x01) or tFuncVar (base 0x02)
                            // plus the return class bits. A variable function then gets its count
                            // byte, and both forms end with the 2-byte function id, so a fixed
                            // call is 3 bytes and a variable one 4.
                            RPN.Add (GetIDOfRetFunc (Functions.GetFunction (Operand)));

                            // Only the variable form carries the count byte; a fixed function's
                            // argument count is looked up again from NumOfArgMax when the bytes
                            // are read.
                            if (Functions.GetFunction (Operand).IsFuncVar == true) {
                                RPN.Add (FuncArgumentsCount);
                            }

                            AddBytes (ref RPN, Functions.GetFunction (Operand).ID);
                        }

                        // The name, the '(' and the arguments put the closing bracket at i + name
                        // length + argument length + 1, so i lands on it.
                        i = i + Operand.Length + ArgumentsText.Length + 1;
                        continue;
                    }

                    else if (Functions.IsBool (Operand)) {
                        // tBool (0x1D) takes one payload byte: 0 when the entry at
                        // FunctionsList[35] carries the name, 1 otherwise; RPNToString prints 1 as
                        // TRUE and anything else as FALSE, and Calculate pushes true only for 1.
                        RPN.Add (0x1D);
                        if (Functions.FunctionsList[35].HasName (Operand.ToUpper ()))
                            RPN.Add (0x00);
                        else
                            RPN.Add (0x01);
                        i = i + Operand.Length - 1;
                        continue;
                    }

                    else if (Functions.IsWorsheetName (Operand, WSheet)) {
                        // An unquoted sheet name before '!' creates the same Supbook and
                        // RefStructures entries as the quoted form; the reference scan after it
                        // also accepts lowercase letters and '.'.
                        short IndRef = 0;

                        string[] WsheetRange = Operand.Split (':');
                        for (int k = 0; k < WsheetRange.Length; k++) {
                            if (!Functions.IsWorsheetName (WsheetRange[k], WSheet)) {
                                throw new Exception ("Error in the formula string.");
                            }
                        }

                        short SupbookInd = (short)WSheet.ParentWbook._3DRefs.Add (
                            new Supbook (WSheet.ParentWbook._Worksheets.Count));
                        byte FirstSheetIndex = (byte)WSheet.ParentWbook._Worksheets.GetIndex (WsheetRange[0]);
                        byte LastSheetIndex = 0;
                        for (int k = 0; k < WsheetRange.Length; k++) {
                            LastSheetIndex = (byte)WSheet.ParentWbook._Worksheets.GetIndex (WsheetRange[k]);
                        }


                        IndRef = (short)WSheet.ParentWbook._3DRefs.Add (new RefStructures (
                            SupbookInd, FirstSheetIndex, LastSheetIndex));
                        // Moves i from the start of the name onto the '!' that follows it, so the
                        // scan below begins on the reference text.
                        i = i + Operand.Length ;

                        // The first letter or '$' after '!' starts the reference; it is parsed
                        // with the same Func, converted to a 3D token and appended, and i ends on
                        // its last character.
                        for (int k = i + 1; k < Formula.Length; k++) {
                            ch = Formula [k];
                            if ((ch >= 'A' & ch <= 'Z') |
                                ch == '$' | (ch >= 'a' & ch <= 'z')) {
                                for (int j = k + 1; j < Formula.Length; j++) {
                                    char c = Formula [j];
                                    if (!Functions.IsNumber (c) & (c < 'A' | c > 'Z') & c != '$' &
                                        c != ':' & (c < 'a' | c > 'z') & c != '.') {
                                        Operand = Formula.Substring (k, j - k);
                                        break;
                                    }
                                    else if (j == Formula.Length - 1) {
                                        Operand = Formula.Substring (k, j - k + 1);
                                        break;
                                    }
                                }

                                byte[] RefRPN;
                                byte RefCount;
                                RefRPN = Parse (Operand, WSheet, Func, out RefCount);
                                RefRPN = GetIDOf3DRef (RefRPN, IndRef);
                                RPN.AddRange (RefRPN);
                                i = i + Operand.Length;
                                break;
                            }
                        }
                        // continue skips the check at the bottom of the loop body, since this
                        // token is complete.
                        continue;
                    }
                    
                    else {

                        char PrevChar = '\0';
                        char NextChar = '\0';

                        // Anything else is a cell, range or defined name. When ':' follows, the
                        // operand is extended to the next '(', ')', ';' or ',' or to the end, so
                        // in SUM(A1:B2) the operand becomes "A1:B2".
                        if (Formula.Length > (i + Operand.Length)) {
                            if (Formula [i + Operand.Length] == ':') {

                                if (i - 1 > 0) {
                                    PrevChar = Formula [i - 1];
                                }

                                for (int j = i + Operand.Length; j < Formula.Length; j++) {
                                    char c = Formula[j];
                                    if (c == '(' | c == ')' | c == ';' | c == ',') {
                                        Operand = Formula.Substring (i, j - i);
                                        break;
                                    }
                                    else if (j == Formula.Length - 1) {
                                        Operand = Formula.Substring (i, j - i+1);
                                        break;
                                    }
                                }
                                if (Formula.Length < (i + Operand.Length)) NextChar = Formula[i + Operand.Length];

                            }
                            else {
                                if (i - 1 > 0) {
                                    PrevChar = Formula[i - 1];
                                }
                                NextChar = Formula[i + Operand.Length];
                            }
                        }
                        else {                            
                            if (i - 1 > 0) {
                                PrevChar = Formula[i - 1];
                            }                            
                        }                                                                        

                        // One flag byte per endpoint: 0x80 marks the row relative, 0x40 the column
                        // relative, and 0xC0 both. Examples: "A1" keeps 0xC0, "$A1" gives 0x80,
                        // "A$1" gives 0x40 and "$A$1" gives 0x00; RPNToString reads the same bits
                        // to place the '$' signs.
                        int[] RelativeFlags = { 0xC0, 0xC0 };
                        bool IsDefName = false;
                        string[] CellNames = Operand.Split (':');

                        // When either end of a range is a defined name, a tMemArea header is
                        // written: id 0x09 plus class, then 11 and 0 as a 2-byte size. The 11 is
                        // the two 5-byte operands and the closing 0x11 that follow.
                        if (CellNames.Length == 2) {
                            if (WSheet.ParentWbook.defineCellNameList.HasCellName (CellNames[0]) || 
                                WSheet.ParentWbook.defineCellNameList.HasCellName (CellNames[1])) {
                                RPN.Add (GetIDOfRef (Func, ArgumentsCount, 0x09, PrevChar, NextChar));
                                RPN.Add (11);
                                RPN.Add (0);
                                IsDefName = true;
                            }
                        }

                        // A defined name resolves to its top-left address; any other text is read
                        // as a cell address after its '$' signs are noted.
                        ExcelCellAddress[] CellAddresses = new ExcelCellAddress[CellNames.Length];                        
                        for (int j = 0; j < CellNames.Length; j++) {
                            if (WSheet.ParentWbook.defineCellNameList.HasCellName (CellNames[j])) {
                                CellAddresses[j] = WSheet.ParentWbook.defineCellNameList.GetCellName (CellNames[j]).topLeft;
                                IsDefName = true;
                            }
                            else {
                                // A leading '$' fixes the column: & 0x80 clears the
                                // column-relative bit. A later '$' fixes the row: & 0x40 clears
                                // the row-relative bit.
                                if (CellNames[j][0] == '$') {
                                    RelativeFlags[j] = RelativeFlags[j] & 0x80;
                                }
                                for (int k = 1; k < CellNames[j].Length; k++) {
                                    // Any '$' after the first character is taken as the row
                                    // marker, so in "$A$1" the second '$' leaves 0x80 & 0x40 =
                                    // 0x00.
                                    if (CellNames[j][k] == '$') RelativeFlags[j] = RelativeFlags[j] & 0x40;
                                }

                                // The '$' signs are stripped before GetSimpleIndex reads the
                                // address, since their meaning is already kept in RelativeFlags.
                                CellNames[j] = CellNames[j].Replace ("$", "");                                
                                CellAddresses[j] = ExcelCellCollection.GetSimpleIndex (CellNames[j], (short)WSheet.WorksheetNumber);
                                // A lone name without a row number or past column IV (one byte in
                                // the RPN) is no cell: an unknown function, name or worksheet.
                                if (CellNames.Length == 1 && (CellAddresses[j].RowIndex < 0 || CellAddresses[j].ColumnIndex > 0xFF))
                                    throw new NotFoundOperandException ("Error in the formula string. Unknown name " + Operand + ".");
                            }
                        }



                        // The first token is chosen here: tArea (0x05) for a plain range, tName
                        // (0x03) when the first part is a defined name, otherwise tRef (0x04).
                        // Each is followed by its first 2-byte field: a row, or a name index.
                        if (CellNames.Length == 2 && IsDefName == false) {
                            RPN.Add (GetIDOfRef (Func, ArgumentsCount, 0x05, PrevChar, NextChar));
                            AddBytes (ref RPN, Convert.ToInt16 (CellAddresses [0].RowIndex));
                        }
                        else if (WSheet.ParentWbook.defineCellNameList.HasCellName(CellNames[0])){
                            RPN.Add (GetIDOfRef (Func, ArgumentsCount, 0x03, PrevChar, NextChar));

                            AddBytes (ref RPN, 
                                Convert.ToInt16 (WSheet.ParentWbook.defineCellNameList.GetIndex(CellNames[0])));
                            RPN.Add (0);
                            RPN.Add (0);
                        }
                        else {
                            RPN.Add (GetIDOfRef (Func, ArgumentsCount, 0x04, PrevChar, NextChar));
                            AddBytes (ref RPN, Convert.ToInt16 (CellAddresses [0].RowIndex));
                        }


                        // A plain range ends as a 9-byte tArea: first row, last row, first column
                        // and flags, last column and flags. Example: rows 0 and 1, columns 0 and
                        // 1, all relative, no Func give 45 00 00 01 00 00 C0 01 C0.
                        if (CellNames.Length == 2) {
                            if (IsDefName == false) {
                                AddBytes (ref RPN, Convert.ToInt16 (CellAddresses [1].RowIndex));
                            
                                RPN.Add ((byte)CellAddresses[0].ColumnIndex);
                                RPN.Add ((byte)RelativeFlags [0]);

                                RPN.Add ((byte)CellAddresses [1].ColumnIndex);
                                RPN.Add ((byte)RelativeFlags [1]);
                            }
                            else if (WSheet.ParentWbook.defineCellNameList.HasCellName (CellNames[1])) {
                                RPN.Add (GetIDOfRef (Func, ArgumentsCount, 0x03, PrevChar, NextChar));

                                AddBytes (ref RPN,
                                    Convert.ToInt16 (WSheet.ParentWbook.defineCellNameList.GetIndex (CellNames[1])));
                                RPN.Add (0);
                                RPN.Add (0);
                            }
                            else {

                                if (IsDefName == false) {
                                    RPN.Add ((byte)CellAddresses[0].ColumnIndex);
                                    RPN.Add ((byte)RelativeFlags[0]);
                                }
                                
                                // The second end of a name range is written as a full 5-byte tRef,
                                // so the tMemArea group has two operands of equal size.
                                RPN.Add (GetIDOfRef (Func, ArgumentsCount, 0x04, PrevChar, NextChar));

                                AddBytes (ref RPN, Convert.ToInt16 (CellAddresses [1].RowIndex));

                                RPN.Add ((byte)CellAddresses [1].ColumnIndex);
                                RPN.Add ((byte)RelativeFlags [1]);
                            }

                            // 0x11 closes the tMemArea group, so the group is 3 + 5 + 5 + 1 = 14
                            // bytes, the size RPNToInfN, Find3DRef and Calculate's tMemArea case
                            // step over.
                            if(IsDefName)
                            RPN.Add (0x11);
                        }
                        else {
                            if(IsDefName == false) {
                                RPN.Add ((byte)CellAddresses[0].ColumnIndex);
                                RPN.Add ((byte)RelativeFlags[0]);
                            }
                        }
                        // Leaves i on the reference's last character for the loop's increment.
                        i = i + Operand.Length - 1;
                    }
                }//End of RefA

                if (stack.Count > 0) {
                    if (stack.Peek ().ToString () == "_+") {
                        RPN.Add (18);
                        stack.Pop ();
                    }
                    else if (stack.Peek ().ToString () == "_-") {
                        RPN.Add (19);
                        stack.Pop ();
                    }
                }
                
            }//End of last loop.

            // Operators still pending after the last token are written out back to the nearest
            // fence, so an expression without brackets or separators ends fully in postfix order.
            if (stack.Count > 0) {
                SetOrerators (ref stack, ref RPN);
            }
            
            // The caller compares this count with the function's argument limits and writes it
            // into a tFuncVar token.
            Count = ArgumentsCount;
            return RPN.ToArray ();
        }


        #endregion
        #region Fixing
        
        /// <summary>
        /// Walks a copy of the token bytes; wherever a tArea or tArea3d has -1 (0xFFFF) as its
        /// first row, that row is set to 0, and a tArea3d also gets column-relative flags. Each
        /// known token is stepped over by its payload size, and unknown ids move on one byte.
        /// </summary>
        public static byte[] RemoveNegativeIndex (byte[] RPN) {
            List<byte> BufRPN = new List<byte> (RPN);
            for (int j = 0; j < BufRPN.Count; ++j) {                
                
                switch (BufRPN[j]) {
                    case 0x17://tStr.
                        // tStr is 3 header bytes plus the count shifted left by the wide flag, so
                        // adding count + 2 here and the loop's ++j lands on the next token.
                        // Example: narrow "abc" moves j forward by 6.
                        j = j + (BufRPN [j + 1] << (BufRPN [j + 2] & 1)) + 2;
                        break;
                    case 0x19://tAttr.
                    case 0x22:
                    case 0x42:
                    case 0x62://tFuncVar.
                        j = j + 3;
                        break;
                    // The skip is the payload size; ++j then takes the id byte itself, so a 2-byte
                    // payload makes a 3-byte step.
                    case 0x1E://tInt.
                    case 0x21:
                    case 0x41:
                    case 0x61://tFunc.
                        j = j + 2;
                        break;
                    case 0x1F://tNum.
                    case 0x2D:
                    case 0x4D:
                    case 0x6D://tAreaN.
                        j = j + 8;
                        break;
                    case 0x24:
                    case 0x44:
                    case 0x64://tRef.
                        j = j + 4;
                        break;
                    case 0x25:
                    case 0x45:
                    case 0x65://tArea.
                        short[] Rows = new short [2];
                        Rows[0] = BitConverter.ToInt16 (BufRPN.GetRange (j + 1, 2).ToArray (), 0);
                        Rows[1] = BitConverter.ToInt16 (BufRPN.GetRange (j + 3, 2).ToArray (), 0);
                        // Only the first row field is tested; the last row at j + 3 is left as
                        // stored.
                        if (Rows[0] == -1) {
                            BufRPN[j+1] = 0x00;
                            BufRPN[j+2] = 0x00;
                        }
                        j = j + 8;
                        break;
                    case 0x3A:
                    case 0x5A:
                    case 0x7A://tRef3d.
                        j = j + 6;
                        break;
                    case 0x3B:
                    case 0x5B:
                    case 0x7B://tArea3d.
                        Rows = new short [2];
                        Rows[0] = BitConverter.ToInt16 (BufRPN.GetRange (j + 3, 2).ToArray (), 0);
                        Rows[1] = BitConverter.ToInt16 (BufRPN.GetRange (j + 5, 2).ToArray (), 0);
                        // In tArea3d the sheet index takes two bytes after the id, so the rows sit
                        // at j + 3 and j + 5 rather than j + 1 and j + 3.
                        if (Rows[0] == -1) {
                            BufRPN[j+3] = 0x00;
                            BufRPN[j+4] = 0x00;

                            // The flag bytes at j + 8 and j + 10 follow the column bytes at j + 7
                            // and j + 9; 0x40 keeps the column relative and makes the row
                            // absolute, by the flag rule used in Parse.
                            BufRPN[j+8] = 0x40;
                            BufRPN[j+10] = 0x40;
                        }
                        j = j + 10;
                        break;
                }
            }

            return BufRPN.ToArray ();
        }

        #endregion

        /// <summary>
        /// Turns token bytes back into formula text. RPNToInfN first reorders the tokens into infix
        /// and inserts 0xFE, 0xFF and 0x15 for '(', ';' and ')'; each byte is then rendered in
        /// turn, and unknown ones are skipped. Arguments are joined with ';', which Parse reads
        /// back.
        /// </summary>
        public static string RPNToString (byte[] RPN, ExcelWorkbook Workbook) {
            string Formula = "";
            // Every case below advances i over its payload, so the infix bytes must keep each
            // token with its full payload as RPNToInfN copied it.
            byte[] InfRPN = RPNToInfN (RPN);
            for (int i = 0; i < InfRPN.Length; ++i ) {
                switch (InfRPN[i]){
                    case 0x03://Addition
                        Formula = Formula + '+';
                        break;
                    case 0x04://Substraction
                        Formula = Formula + '-';
                        break;
                    case 0x05://Multiplication
                        Formula = Formula + '*';
                        break;
                    case 0x06://Division
                        Formula = Formula + '/';
                        break;
                    case 0x07://Power
                        Formula = Formula + '^';
                        break;
                    case 0x08://Concatenate
                        Formula = Formula + '&';
                        break;
                    case 0x09://LessThan
                        Formula = Formula + '<';
                        break;
                    case 0x0A://LessEqual
                        Formula = Formula + "<=";
                        break;
                    case 0x0B://Equal
                        Formula = Formula + '=';
                        break;
                    case 0x0C://GreaterEqual
                        Formula = Formula + ">=";
                        break;
                    case 0x0D://GreaterThan
                        Formula = Formula + '>';
                        break;
                    case 0x0E://NotEqual
                        Formula = Formula + "<>";
                        break;
                    case 18://UnarPlus.
                        Formula = Formula + '+';
                        break;
                    case 19://UnarSub.
                        Formula = Formula + '-';
                        break;
                    case 20://Percent.
                        Formula = Formula + '%';
                        break;
                    case 21:
                        Formula = Formula + ')';
                        break;
                    case 0x17:
                        // The count byte shifted left by the wide bit gives the byte length; the
                        // bounds test stops a count that would read past the array.
                        Int16 NumOfChars = (Int16)(InfRPN [i + 1] << (InfRPN [i + 2] & 1));
                        if (NumOfChars < 0 || i + 3 + NumOfChars > InfRPN.Length) {
                            throw new FormulaException ("Formula expression contains unrecognized codes.");
                        }
                        Formula += '"';
                        Formula += ((InfRPN [i + 2] & 1) == 0 ? Encoding.GetEncoding (28591) : Encoding.Unicode).GetString (InfRPN, i + 3, NumOfChars);
                        Formula += '"';
                        i = i + NumOfChars + 2;
                        break;
                    case 0x19:
                        // Only tAttrSum (0x10) prints anything; i++ skips that one byte because
                        // RPNToInfN kept just the two bytes 19 10 of the token.
                        if (InfRPN [i + 1] == 0x10) {
                            Formula += "SUM";
                        }
                        i++;
                        break;
                    case 0x1E:
                        Int16 Value = BitConverter.ToInt16 (InfRPN, i + 1);
                        Formula += Value.ToString();
                        i = i + 2;
                        break;
                    case 0x1F:
                        double Number = BitConverter.ToDouble (InfRPN, i + 1);
                        // en-US formatting always writes '.' as the decimal point, matching the
                        // culture Parse uses to read numbers.
                        Formula += Number.ToString(new CultureInfo("en-US", false));
                        i = i + 8;
                        break;
                    case 0x1D:
                        if (InfRPN [i + 1] == 0x01) Formula += "TRUE";
                        else Formula += "FALSE";
                        i++;
                        break;
                    #region Functions
                    case 0x21://FunctionID.
                    case 0x41://FunctionID.
                    case 0x61://FunctionID.
                        // The class bits in the id are ignored; the name comes from the 2-byte
                        // function id alone.
                        Int16 FunctionID = BitConverter.ToInt16 (InfRPN, i + 1);
                        Formula = Formula + Functions.GetFunction (FunctionID).Name;
                        i = i + 2;
                        break;
                    case 0x22://FunctionVariableID.
                    case 0x42://FunctionVariableID.
                    case 0x62://FunctionVariableID.
                        // In tFuncVar the count byte sits at i + 1, so the id is read from i + 2
                        // and the step is 3.
                        Int16 FunctionVarID = BitConverter.ToInt16 (InfRPN, i + 2);
                        Formula = Formula + Functions.GetFunction (FunctionVarID).Name;
                        i = i + 3;
                        break;
                    #endregion
                    #region Name
                    case 0x23://Name.
                    case 0x43://Name.
                    case 0x63://Name.
                        Formula = Formula + 
                            (Workbook.defineCellNameList.GetCellName
                                    (BitConverter.ToInt16 (InfRPN, i + 1)).name);
                        i = i + 3;
                        break;
                    #endregion
                    #region RefA
                    case 0x24://RefA.
                    case 0x44://RefA.
                    case 0x64://RefA.
                        Int16[] IndRef = new Int16[2];
                        
                        // The row is a 2-byte value and the column a single byte; flags at i + 4
                        // decide the '$' signs: 0x80 or 0x00 put '$' before the column, 0x40 or
                        // 0x00 before the row.
                        IndRef[0] = BitConverter.ToInt16 (InfRPN, i + 1);
                        IndRef[1] = InfRPN[i + 3];

                        if(IndRef[0]<0||IndRef[1]<0){
                           Formula += "#REF!";
                        }
                        else{
                            // Flag 0x80 means only the row is relative, so the column is absolute
                            // and printed with '$'.
                            if (InfRPN [i + 4] == 0x80 || InfRPN [i + 4] == 0x00) Formula = Formula + '$';
                        
                            // Stored row and column indexes are zero-based; both get 1 added
                            // before printing, so row index 0 prints as row 1.
                            Formula = Formula + ExcelColumn.ColumnIndexToName (IndRef [1] + 1);
                        
                            if (InfRPN [i + 4] == 0x40 || InfRPN [i + 4] == 0x00) Formula = Formula + '$';
                        
                            Formula = Formula + (IndRef [0] + 1).ToString ();
                        }
                        i = i + 4;
                        break;
                    #endregion
                    #region AreaA
                    case 0x25://AreaA.
                    case 0x45://AreaA.
                    case 0x65://AreaA.
                        Int16[] RefArea = new Int16[4];

                        // tArea keeps both rows first (i + 1, i + 3), then column and flags for
                        // each end (i + 5, i + 6 and i + 7, i + 8).
                        RefArea[0] = BitConverter.ToInt16 (InfRPN, i + 1);
                        RefArea[1] = InfRPN[i + 5];
                        
                        RefArea[2] = BitConverter.ToInt16 (InfRPN, i + 3);
                        RefArea[3] = InfRPN[i + 7];


                        if(RefArea[0]<0||RefArea[1]<0||RefArea[2]<0||RefArea[3]<0){
                            Formula += "#REF!";
                        }
                        else{
                            if (InfRPN [i + 6] == 0x80 || InfRPN [i + 6] == 0x00) Formula = Formula + '$';

                            Formula = Formula + ExcelColumn.ColumnIndexToName (RefArea [1] + 1);

                            // A negative row has already produced "#REF!" above, so this test
                            // holds whenever it is reached.
                            if (RefArea [0] > -1) {
                                if (InfRPN [i + 6] == 0x40 || InfRPN [i + 6] == 0x00) Formula = Formula + '$';
                                Formula = Formula + (RefArea [0] + 1);
                            }
                            Formula = Formula  + ':';

                            if (InfRPN [i + 8] == 0x80 || InfRPN [i + 8] == 0x00) Formula = Formula + '$';

                            Formula = Formula + ExcelColumn.ColumnIndexToName (RefArea [3] + 1);

                            if (RefArea [2] > -1) {
                                if (InfRPN [i + 8] == 0x40 || InfRPN [i + 8] == 0x00) Formula = Formula + '$';
                                Formula = Formula + (RefArea [2] + 1);
                            }
                        }
                        i = i + 8;
                        break;

                    #endregion
                    #region RefArea
                    case 0x2A://RefErr.
                    case 0x4A://RefErr.
                    case 0x6A://RefErr.
                        Formula += "#REF!";
                        i = i + 4;
                        break;
                    case 0x2B://RefAreaErr.
                    case 0x4B://RefAreaErr.
                    case 0x6B://RefAreaErr.
                        Formula += "#REF!:#REF!";
                        i = i + 8;
                        break;
                    case 0x29:
                    case 0x49:
                    case 0x69:
                        // tMemArea skips its 3-byte header, then renders the two 5-byte operands
                        // with ':' between; after the loop i sits on the closing 0x11, which the
                        // outer increment steps over.
                        i += 3;
                        for (int j = 0; j < 2; ++j) {

                            byte TokenID = InfRPN[i];

                            switch (TokenID) {
                                case 0x23:
                                case 0x43:
                                case 63://Name.
                                    Formula = Formula +
                                        (Workbook.defineCellNameList.GetCellName
                                                (BitConverter.ToInt16 (InfRPN, i + 1)).name);
                                    break;

                                case 0x24:
                                case 0x44:
                                case 0x64://RefA.
                                    IndRef = new Int16[2];

                                    IndRef[0] = BitConverter.ToInt16(InfRPN, i + 1);
                                    IndRef[1] = InfRPN[i + 3];

                                    if (IndRef[1] > -1 && IndRef[0] > -1) {
                                        if (InfRPN[i + 6] == 0x80 || InfRPN[i + 6] == 0x00) 
                                            Formula = Formula + '$';

                                        Formula = Formula + (ExcelColumn.ColumnIndexToName (IndRef [1] + 1));

                                        if (InfRPN[i + 6] == 0x40 || InfRPN[i + 6] == 0x00)
                                            Formula = Formula + '$';

                                        Formula = Formula + (IndRef [0] + 1).ToString ();
                                    }
                                    else {
                                        Formula += "#REF!";
                                    }
                                    break;
                                default:
                                    Formula += "#REF!";
                                    break;
                            }
                            
                            if(j == 0) 
                                Formula = Formula + ':';

                            // Each inner operand is 5 bytes, so after two of them i is 13 bytes
                            // past the tMemArea id.
                            i = i + 5;
                        }

                        break;

                    #endregion
                    #region _3DRef

                    case 0x3A://Ref3d.
                    case 0x5A://Ref3d.
                    case 0x7A://Ref3d.
                        Int16[] _3DRef = new Int16[3];
                        // The byte at i + 1 is used as the index into _3DRefs; the entry gives the
                        // first and last sheet, and the cell fields follow at i + 3 and i + 5.
                        _3DRef[0] = 
                            Workbook._3DRefs.GetExternSheet (InfRPN[i+1]).IndFirstSheet;

                        _3DRef[1] = BitConverter.ToInt16 (InfRPN, i + 3);
                        _3DRef[2] = InfRPN[i+5];

                        // A reference across sheets names the first and the last: 'A:B'!A1.
                        short LastSheet = Workbook._3DRefs.GetExternSheet (InfRPN[i+1]).IndLastSheet;
                        // The sheet names are always quoted, and a last sheet beyond the first is
                        // added after ':'. Example: sheets 0 to 2 print as 'First:Third'! by their
                        // names.
                        Formula = Formula + '\'' +
                                Workbook._Worksheets[_3DRef[0]].Name +
                                (LastSheet > _3DRef[0] ? ":" + Workbook._Worksheets[LastSheet].Name : "") + '\'' + '!';

                        if (_3DRef[0] < 0 || _3DRef[1] < 0 || _3DRef[2] < 0) {
                            Formula += "#REF!";
                        }
                        else {
                            if (InfRPN[i + 6] == 0x80 || InfRPN[i + 6] == 0x00)
                                Formula = Formula + '$';

                            Formula = Formula + ExcelColumn.ColumnIndexToName (_3DRef [2] + 1);

                            if (InfRPN[i + 6] == 0x40 || InfRPN[i + 6] == 0x00)
                                Formula = Formula + '$';

                            Formula = Formula + (_3DRef [1] + 1).ToString ();
                        }
                        i = i + 6;
                        break;
                    case 0x3B://Area3d.
                    case 0x5B://Area3d.
                    case 0x7B://Area3d.
                        Int16[] _3DRange = new Int16[6];
                        // tArea3d keeps the sheet pair in _3DRefs and its own rows at i + 3 and i
                        // + 5 and columns at i + 7 and i + 9, with flags after each column.
                        _3DRange[0] = 
                            Workbook._3DRefs.GetExternSheet (InfRPN[i+1]).IndFirstSheet;
                        _3DRange[1] = 
                            Workbook._3DRefs.GetExternSheet (InfRPN[i + 1]).IndLastSheet;
                        _3DRange[2] = BitConverter.ToInt16 (InfRPN, i + 3);
                        _3DRange[3] = InfRPN[i + 7];
                        _3DRange[4] = BitConverter.ToInt16 (InfRPN, i + 5);
                        _3DRange[5] = InfRPN[i + 9];

                        

                        if (_3DRange[0] < 0 || _3DRange[1] < 0 ||
                            _3DRange[2] < 0 || _3DRange[3] < 0 || _3DRange[4] < 0 || 
                            _3DRange[5] < 0) {
                            Formula += "#REF!";
                        }
                        else {

                            Formula = Formula + '\'' +
                                        Workbook._Worksheets[_3DRange[0]].Name +
                                        (_3DRange[1] > _3DRange[0] ? ":" + Workbook._Worksheets[_3DRange[1]].Name : "") + '\'' + '!';

                            if (InfRPN[i + 8] == 0x80 || InfRPN[i + 8] == 0x00) Formula = Formula + '$';

                            Formula = Formula + ExcelColumn.ColumnIndexToName (_3DRange [3] + 1);

                            // The row number is printed only when the row is not negative; with
                            // all indexes checked above, this holds here.
                            if (_3DRange[4] > -1) {
                                if (InfRPN [i + 8] == 0x40 || InfRPN [i + 8] == 0x00) 
                                    Formula = Formula + '$';

                                Formula = Formula + (_3DRange [2] + 1).ToString ();
                            }

                            Formula = Formula  + ':';

                            if (InfRPN[i + 10] == 0x80 || InfRPN[i + 10] == 0x00)
                                Formula = Formula + '$';

                            Formula = Formula + ExcelColumn.ColumnIndexToName (_3DRange [5] + 1);

                            if (_3DRange[4] > -1) {
                                if (InfRPN [i + 10] == 0x40 || InfRPN [i + 10] == 0x00) 
                                    Formula = Formula + '$';

                                Formula = Formula + (_3DRange [4] + 1).ToString ();
                            }
                        }
                        i = i + 10;
                        break;

                    #endregion

                    // 0xFF is the argument separator SetFunctionInStack puts between arguments.
                    case 0xFF://Argument						
                        Formula = Formula + ';';
                        break;
                    case 0xFE://Argument list.
                        Formula = Formula + '(';
                        break;

                    default:
                        break;
                }
            }

            return Formula;
        }

        #region Converting a formula to Wiht Notation.
        /// <summary>
        /// Rebuilds infix order with a stack of byte lists: operands are pushed as slices,
        /// operators combine the top entries, and function tokens gather their arguments inside
        /// 0xFE ... 0x15 with 0xFF between. Example: 1E 01 00 1E 02 00 03 becomes 1E 01 00 03 1E 02
        /// 00, printed "1+2".
        /// </summary>
        private static byte[] RPNToInfN (byte[] RPN) {                                    
            List<byte> list = new List<byte> (RPN);
            // Each entry is a complete sub-expression in infix order; well-formed input leaves
            // exactly one at the end.
            Stack<List<byte>> stack = new Stack<List<byte>> ();

            for (int i = 0; i < list.Count; ++i) {
                switch (list[i]) {
                    //2-character operators
                    case 0x03://tAdd.
                    case 0x04://tSub.
                    case 0x05://tMul.
                    case 0x06://tDiv.
                    case 0x07://tPower.
                    case 0x08://tConcat.
                    case 0x09://tLess.
                    case 0x0A://tLessEq.
                    case 0x0B://tEqual.
                    case 0x0C://tGreaterEq.
                    case 0x0D://tGreater.
                    case 0x0E://tNotEqual.
                        // Binary operators have no payload, so PlaceBinaryOperator returns 0 and i
                        // does not move beyond the operator byte.
                        i = i + PlaceBinaryOperator (list[i], stack);
                        break;

                    //1-character operators.
                    case 0x12://tUplus.
                    case 0x13://tUminus.
                    case 0x14://tPercent.
                        // Unary operators join the top entry only, with the percent sign after it
                        // and the others before it.
                        PlaceUnaryOperator (list[i], stack);
                        break;

                    // tParen wraps the top entry in 0xFE ... 0x15, which RPNToString prints as a
                    // bracket pair.
                    case 0x15://tParen.
                        List<byte> Bracketed = new List<byte> ();
                        List<byte> Inner = stack.Pop ();
                        Bracketed.Add (0xFE);
                        Bracketed.AddRange (Inner.GetRange (0, Inner.Count));
                        Bracketed.Add (0x15);
                        stack.Push (Bracketed);
                        break;

                    #region TextOperand
                    case 0x17://tStr, ConstantString.
                        // The slice is 3 header bytes plus the string's byte length, which is the
                        // character count shifted left by the wide flag.
                        int CountByteOfString = list [i + 1] << (list [i + 2] & 1);
                        i = i + 
                        SetOperandInStack (list, i, CountByteOfString + 3, stack);
                        break;
                    #endregion
                    #region FuncGroup
                    case 0x19://tAttr.
                        // Only tAttrSum becomes a call with one argument; the tAttrIf and skip
                        // tokens are dropped here with their 3 payload bytes, so IF prints as a
                        // plain function call.
                        if (list[i + 1] == 0x10) {
                            SetFunctionInStack (list, i, 2, 1, stack);
                        }
                        i = i + 3;
                        break;
                    #endregion
                    case 0x1E://tInt.
                        i = i + SetOperandInStack (list, i, 3, stack);
						break;
                    case 0x1F://tNum Double type.
                        i = i + SetOperandInStack (list, i, 9, stack);
						break;
                    case 0x1D://tBool.
                        i = i + SetOperandInStack (list, i, 2, stack);
						break;
                    
                    #region FunctionID
                    case 0x21://FunctionID.
                    case 0x41://FunctionID.
                    case 0x61://FunctionID.                        
                        short FunctionID = BitConverter.ToInt16 (list.ToArray(), i + 1);
                        // A fixed function's argument count is not stored in its token, so
                        // NumOfArgMax of the function entry decides how many entries are popped.
                        byte FuncCount = Functions.GetFunction (FunctionID).NumOfArgMax;
                        SetFunctionInStack (list, i, 3, FuncCount, stack);
                        i = i + 2;
                        break;
                    case 0x22://FunctionVariableID.
                    case 0x42://FunctionVariableID.
                    case 0x62://FunctionVariableID.
                        // A variable function carries its argument count in the byte after the id.
                        byte Count = list[i + 1];
                        SetFunctionInStack (list, i, 4, Count, stack);
                        i = i + 3;
                        break;
                    #endregion

                    #region RefGroup
                    case 0x23://Name.
                    case 0x43://Name.
                    case 0x63://Name.
                    case 0x24://RefA.
                    case 0x44://RefA.
                    case 0x64://RefA.
                    case 0x2A://RefErr.
                    case 0x4A://RefErr.
                    case 0x6A://RefErr.
                        // Names, single references and single error references are all 5-byte
                        // tokens and are pushed as single operands.
                        i = i + SetOperandInStack(list, i, 5, stack);
                        break;

                    case 0x25://AreaA.
                    case 0x45://AreaA.
                    case 0x65://AreaA.
                    case 0x2B://AreaErr.
                    case 0x4B://AreaErr.
                    case 0x6B://AreaErr.
                        i = i + SetOperandInStack(list, i, 9, stack);
                        
                        break;

                    case 0x29:
                    case 0x49:
                    case 0x69:
                        // The tMemArea group is copied whole as 14 bytes (3 header, two 5-byte
                        // operands, 0x11), so its inner tokens are not handled one by one here.
                        i = i + SetOperandInStack(list, i, 14, stack);
                        break;

                    #endregion

                    #region._3DRefGrpup

                    case 0x3A://ref3d.
                    case 0x5A://ref3d.
                    case 0x7A://ref3d.
                        i = i + SetOperandInStack (list, i, 7, stack);
                        break;
                    case 0x3B://area3d.
                    case 0x5B://area3d.
                    case 0x7B://area3d.
                        i = i + SetOperandInStack (list, i, 11, stack);
                        break;

                    #endregion

                    default://for tokensID not further discussed.
                        break;
                }
            }

            // After the last token the single entry left is the infix form of the whole formula.
            return stack.Pop ().ToArray ();
        }

        #endregion

        /// <summary>
        /// Runs the postfix bytes on a value stack that holds doubles, bools, strings and _2DRef
        /// lists of range values. An empty cell enters as string.Empty, and the arithmetic cases
        /// read it as 0. The result is the last value left, or a spreadsheet error string when a
        /// mapped exception is raised.
        /// </summary>
        public static object Calculate (byte[] RPN, ExcelWorksheet Wsheet) {
            object Result;
            
            bool State;
            // Operand[0] is the first value popped, the right-hand side, and Operand[1] the
            // left-hand side, so 7 - 2 pushes 7, then 2, and computes Operand[1] - Operand[0] = 5.
            double[] Operand = new double[2];
            short[] RefArea;
            // Boxed values of mixed types share one stack; each case checks or converts what it
            // pops.
            Stack ResultStack = new Stack ();
            CultureInfo numinfo = new CultureInfo ("en-US", false);
            
            #region Loop 01

            try {
                for (int i = 0; i < RPN.Length; i++) {                    
                    switch (RPN [i]) {
                        #region ArgumentList
                        case 0x15://Argument list.						
                            break; 
                        #endregion

                        #region Math operations
                        #region Addition. Double + Double
                        case 0x03://Add.					
                            for (int j = 0; j < 2; j++) {
                                // An empty stack here raises NotFoundOperandException, which the
                                // catch list below turns into "#NAME?".
                                if (ResultStack.Count == 0) {
                                    throw new NotFoundOperandException ("Orerand of (+)operation is not found.");
                                }
                                else if(ResultStack.Peek().ToString() == "") {
                                    ResultStack.Pop ();
                                    Operand[j] = 0.00;                                    
                                }
                                else if (!Functions.IsDouble (ResultStack.Peek ())) {
                                    throw new OperandOfFunctionException ("Operand in peak of stack is not double. Operation +.");
                                }
                                else Operand [j] = 
                                    Convert.ToDouble (ResultStack.Pop (), 
                                        new CultureInfo ("en-US", false));
                            }
                            Result = Operand [1] + Operand [0];
                            // A sum reaching double.MaxValue is raised as OverflowException, which
                            // becomes "#NUM!".
                            if ((double)Result >= double.MaxValue) {
                                throw new OverflowException ("Invalid numeric values in a formula or function.");
                            }
                            ResultStack.Push (Result);
                            break; 
                        #endregion

                        #region Substraction. Double - Double
                        case 0x04://Sub.                        
                            for (int j = 0; j < 2; j++) {
                                if (ResultStack.Peek ().ToString() == "") {
                                    ResultStack.Pop ();
                                    Operand[j] = 0.00;
                                }
                                else if (!Functions.IsDouble (ResultStack.Peek ())) {
                                    throw new OperandOfFunctionException ("Operand in peak of stack is not double. Operation -.");
                                }
                                else
                                    Operand [j] = Convert.ToDouble (ResultStack.Pop ());
                            }
                            // The left operand minus the right one, following the pop order of
                            // Operand.
                            Result = Operand [1] - Operand [0];
                            ResultStack.Push (Result);
                            break; 
                        #endregion

                        #region Multiplication. Double * Double
                        case 0x05://Mul.                        
                            for (int j = 0; j < 2; j++) {
                                if (ResultStack.Peek ().ToString() == "") {
                                    ResultStack.Pop ();
                                    Operand[j] = 0.00;
                                }
                                else if (!Functions.IsDouble (ResultStack.Peek ())) {
                                    throw new OperandOfFunctionException ("Operand in peak of stack is not double. Operation *.");
                                }
                                else
                                    Operand [j] = Convert.ToDouble (ResultStack.Pop ());
                            }
                            Result = Operand [1] * Operand [0];
                            ResultStack.Push (Result);
                            break; 
                        #endregion

                        #region Division. Double / Double
                        case 0x06://Div.                        
                            for (int j = 0; j < 2; j++) {
                                if (ResultStack.Peek ().ToString() == "") {
                                    ResultStack.Pop ();
                                    Operand[j] = 0.00;
                                }
                                else if (!Functions.IsDouble (ResultStack.Peek ())) {
                                    throw new OperandOfFunctionException ("Operand in peak of stack is not double. Operation /.");
                                }
                                else {
                                    Operand [j] = Convert.ToDouble (ResultStack.Pop (), numinfo);
                                }
                            }
                            // A zero divisor, including an empty cell read as 0, raises
                            // DivideByZeroException and becomes "#DIV/0!".
                            if (Operand [0] == 0) {
                                throw new DivideByZeroException ("Division by zero.");
                            }
                            Result = Operand [1] / Operand [0];
                            ResultStack.Push (Result);
                            break; 
                        #endregion

                        #region Power. Double ^ Double
                        case 0x07://Power.                        
                            for (int j = 0; j < 2; j++) {
                                if (ResultStack.Peek ().ToString() == "") {
                                    ResultStack.Pop ();
                                    Operand[j] = 0.00;
                                }
                                else if (!Functions.IsDouble (ResultStack.Peek ())) {
                                    throw new OperandOfFunctionException ("Operand in peak of stack is not double. Operation ^.");
                                }
                                else
                                    Operand [j] = Convert.ToDouble (ResultStack.Pop ());
                            }
                            Result = Math.Pow (Operand [1], Operand [0]);
                            ResultStack.Push (Result);
                            break; 
                        #endregion

                        #region Concatenate. String + String
                        case 0x08://Concat.                        
                            string[] Texts = new string [2];
                            for (int j = 0; j < 2; j++) {
                                // Values are joined as text formatted with en-US, so 1.5 & "x"
                                // gives "1.5x"; the right-hand value is popped first and placed
                                // last.
                                if (ResultStack.Peek() == null) {
                                    Texts[j] = string.Empty;
                                    ResultStack.Pop();                                    
                                }
                                else { 
                                    Texts [j] = Convert.ToString (ResultStack.Pop (), numinfo);
                                }
                            }
                            ResultStack.Push (Texts [1] + Texts [0]);
                            break; 

                        #endregion
                        #endregion
                        #region Logical operations

                        #region Less. Double < Double
                        case 0x09://LessThan (Less).                        
                            for (int j = 0; j < 2; j++) {
                                if (ResultStack.Peek ().ToString() == "") {
                                    ResultStack.Pop ();
                                    Operand[j] = 0.00;
                                }
                                else if (!Functions.IsDouble (ResultStack.Peek ())) {
                                    throw new OperandOfFunctionException ("Operand in peak of stack is not double. Operation <.");
                                }
                                else
                                    Operand [j] = Convert.ToDouble (
                                        ResultStack.Pop ());
                            }
                            // Comparisons push a bool, which later arithmetic or function cases
                            // receive as it is.
                            if (Operand [1] < Operand [0]) {
                                State = true;
                            }
                            else {
                                State = false;
                            }
                            ResultStack.Push (State);                            
                            break; 
                        #endregion

                        #region Less or equal. Double =< Double
                        case 0x0A://LessEqual (LessOrEqual).                        
                            for (int j = 0; j < 2; j++) {
                                if (ResultStack.Peek ().ToString() == "") {
                                    ResultStack.Pop ();
                                    Operand[j] = 0.00;
                                }
                                else if (!Functions.IsDouble (ResultStack.Peek ())) {
                                    throw new OperandOfFunctionException ("Operand in peak of stack is not double. Operation <=.");
                                }
                                else
                                    Operand [j] = Convert.ToDouble (
                                        ResultStack.Pop ());
                            }
                            if (Operand [1] <= Operand [0]) {
                                State = true;
                            }
                            else {
                                State = false;
                            }
                            ResultStack.Push (State);
                             
                            break; 
                        #endregion

                        #region Equal. Object == Object
                        case 0x0B://Equal.                        
                            object[] EqualOperand = new object [2];
                            for (int j = 0; j < 2; j++) {
                                EqualOperand [j] = ResultStack.Pop ();
                            }
                            // Equality compares the values' text forms, so a number and a text
                            // holding the same digits are equal. Example: tInt 1 becomes the
                            // double 1, whose text "1" matches a cell containing "1".
                            if (EqualOperand [1].ToString () == EqualOperand [0].ToString ()) {
                                State = true;
                            }
                            else {
                                State = false;
                            }
                            ResultStack.Push (State);
                             
                            break; 
                        #endregion

                        #region Greater or equal. Double >= Double
                        case 0x0C://GreaterEqual.
						
                            for (int j = 0; j < 2; j++) {
                                if (!Functions.IsDouble (ResultStack.Peek ())) {
                                    throw new OperandOfFunctionException ("Operand in peak of stack is not double. Operation >=.");
                                }
                                Operand [j] = Convert.ToDouble (
                                    ResultStack.Pop ());
                            }
                            if (Operand [1] >= Operand [0]) {
                                State = true;
                            }
                            else {
                                State = false;
                            }
                            ResultStack.Push (State);
                             
                            break; 
                        #endregion

                        #region Greater. Double > Double
                        case 0x0D://GreaterThan (Greater).
						
                            for (int j = 0; j < 2; j++) {
                                if (!Functions.IsDouble (ResultStack.Peek ())) {
                                    throw new OperandOfFunctionException ("Operand in peak of stack is not double. Operation >.");
                                }
                                Operand [j] = Convert.ToDouble (
                                    ResultStack.Pop ());
                            }
                            if (Operand [1] > Operand [0]) {
                                State = true;
                            }
                            else {
                                State = false;
                            }
                            ResultStack.Push (State);
                             
                            break; 
                        #endregion

                        #region NotEqual. Object != Object
                        case 0x0E://NotEqual.                        
                            object[] NotEqualOperand = new object [2];
                            for (int j = 0; j < 2; j++) {
                                NotEqualOperand [j] = ResultStack.Pop ();
                            }
                            if (NotEqualOperand [1].ToString () != NotEqualOperand [0].ToString ()) {
                                State = true;
                            }
                            else {
                                State = false;
                            }
                            ResultStack.Push (State);
                             
                            break; 
                        #endregion

                        #endregion
                        #region UnarictOperations
						case 0x12://UnarPlus leaves its operand as it is.
							break;
						case 0x13://UnarSub.
						
							if (!Functions.IsDouble (ResultStack.Peek ())) {
								throw new OperandOfFunctionException ("Operand in peak of stack is not double. Operation UnarSub.");
							}
							Operand [0] = Convert.ToDouble (ResultStack.Pop ());
							Result = -Operand [0];
							ResultStack.Push (Result);
							 
						break;
						#endregion
						#region Percent
						case 0x14://CalculationPercent.
				
							if (!Functions.IsDouble (ResultStack.Peek ())) {
								throw new OperandOfFunctionException ("Operand in peak of stack is not double. Operation %.");
							}
							Operand [0] = Convert.ToDouble(ResultStack.Pop ());
							// Percent divides by 100 by multiplying with 0.01, so 50% gives 0.5.
							Result = Operand [0] * 0.01;
							ResultStack.Push (Result);
							 
						break;
						#endregion
						#region TextOperand
						case 0x17://tStr, ConstantString.
							
							// The character count shifted left by the wide flag gives the byte
							// length; the same flag picks the Latin-1 or UTF-16 decoder.
							Int16 NumOfChars = (Int16)(RPN [i + 1] << (RPN [i + 2] & 1));
							Encoding enc = (RPN [i + 2] & 1) == 0 ? Encoding.GetEncoding (28591) : Encoding.Unicode;
							if (NumOfChars < 0 || i + 3 + NumOfChars > RPN.Length) {
								throw new FormulaException ("Formula expression contains unrecognized codes.");
							}
							string Text = enc.GetString (RPN, i+3, NumOfChars);
							ResultStack.Push (Text);
							i = i + NumOfChars + 2;
							break;
						#endregion
						#region FuncGroup1
						case 0x19://tAttr.                        
                            byte Code = RPN[i + 1];

							// tAttrIf and tAttrSkip are stepped over without jumping, so both IF
							// branches are evaluated and the tFuncVar call that follows selects
							// the result; i + 3 and continue put i on the next token.
							switch(Code) {
								case 0x02:
								case 0x08:									
									i = i + 3;
									continue;									
							}

							// tAttrSum sums one popped operand: a number alone, or every value of
							// a range; any other type becomes "#VALUE!".
							if(Code == 0x10) {
								object[] SumArgs = new object[1];
								object SumOperand = ResultStack.Pop();
								if (Functions.IsDouble(SumOperand)) {
									SumArgs[0] = Convert.ToDouble(SumOperand, numinfo);
								}
								else if (Functions.Is2DRef(SumOperand)) {
									_2DRef SumRange = (_2DRef)SumOperand;
									SumArgs = new object[SumRange.Count];
									for (int j = 0; j < SumRange.Count; j++) {
										SumArgs[j] = SumRange[j];
									}
								}
								else {
									throw new OperandOfFunctionException("Incorrect type of argumet of SUM-function.");
								}

								// The SUM entry is looked up by name here, while Parse identifies
								// it as the function with id 4.
								short SumID = Functions.GetFunction("SUM").ID;
								Result = Functions.Calculate(SumID, SumArgs);
								ResultStack.Push(Result);
								i = i + 3;
							}
							else {
								throw new FormulaException("Formula expression contains unrecognized codes.");
							}
							break;
						#endregion
						#region Int16	
						case 0x1E://Integer16.
							
							Int16 Int16Value = BitConverter.ToInt16 (RPN, i + 1);
							// tInt values are pushed as doubles, so arithmetic and comparisons
							// only ever see one numeric type.
							double IntDouble = Convert.ToDouble (Int16Value, numinfo);
							ResultStack.Push (IntDouble);
							i = i + 2;
							break; 
						#endregion
						#region Double
						case 0x1F://Double.
							
							double ResultDouble = BitConverter.ToDouble (RPN, i + 1);
							ResultStack.Push (ResultDouble);
							i = i + 8;
							break; 
						#endregion
						#region Bool
						case 0x1D://Bool.
							if (RPN [i + 1] == 0x01) {
								ResultStack.Push (true);
							}
							else {
								ResultStack.Push (false);
							}
							i++;
							break; 
						#endregion
						#region Function
						#region tFunc
						case 0x21://tFunc.
						case 0x41://tFunc.
						case 0x61://tFunc.
							Int16 IDFunc = BitConverter.ToInt16 (RPN, i + 1);                         
							// A fixed function pops NumOfArgMax values, so Args[0] holds the last
							// argument and the first argument comes last.
							byte ArgCount = Functions.GetFunction (IDFunc).NumOfArgMax;
                            object[] Args= new object [ArgCount];
							for (int j = 0; j < ArgCount; ++j) {
                                Args[j] = ResultStack.Pop ();
                            }
                            Result = Functions.Calculate (IDFunc, Args);
                            ResultStack.Push (Result);							
							
							i = i + 2;
							break; 
						#endregion

						#region tFuncVar
						case 0x22://tFuncVar.
						case 0x42://tFuncVar.
						case 0x62://tFuncVar.
							ArrayList PoppedArgs = new ArrayList ();
							ArrayList ArgValues = new ArrayList ();
							// The count byte decides how many values are popped; range values are
							// then spread into single arguments, so SUM(A1:B2;5) passes 5 and then
							// the four cells.
							for (int j = 0; j < RPN [i + 1]; ++j) {
								PoppedArgs.Add (ResultStack.Pop ());
							}
							Int16 IDFuncVar = BitConverter.ToInt16 (RPN, i + 2);
							// Ranges are flattened in their own row-major order, while separate
							// arguments stay in pop order, last argument first.
							for (int j = 0; j < PoppedArgs.Count; j++) {
								if (Functions.Is2DRef (PoppedArgs[j])) {
									_2DRef RangeRefvar = (_2DRef)PoppedArgs [j];
									for (int y = 0; y < RangeRefvar.Count; y++) {
										ArgValues.Add (RangeRefvar [y]);
									}
								}
								else {
									ArgValues.Add (PoppedArgs[j]);
								}
							}

							Args = new object [ArgValues.Count];
							ArgValues.CopyTo (Args);
							Result = Functions.Calculate (IDFuncVar, Args);
							ResultStack.Push (Result);
							
							i = i + 3;
							break; 
						#endregion

						#endregion
						#region TRefA

						#region tName
						case 0x23://tName.
						case 0x43://tName.
						case 0x63://tName.
							CellName DefinedName = 
								Wsheet.ParentWbook.defineCellNameList.GetCellName (BitConverter.ToInt16 (RPN, i + 1));
							// A defined name covering a range is read row by row from its top-left
							// sheet into a _2DRef; empty cells become string.Empty. Example: a
							// 2-by-3 name yields 6 values.
							if (DefinedName.IsRange ()) {
								int NameRowCount = DefinedName.bottomRight.RowIndex - DefinedName.topLeft.RowIndex + 1;
								int NameColCount = DefinedName.bottomRight.ColumnIndex - DefinedName.topLeft.ColumnIndex + 1;
								_2DRef _2DRefName = new _2DRef (NameRowCount * NameColCount);
								int NameNumber = 0;
								for (int r = DefinedName.topLeft.RowIndex; r <= DefinedName.bottomRight.RowIndex; r++) {
									for (int col = DefinedName.topLeft.ColumnIndex; col <= DefinedName.bottomRight.ColumnIndex; col++) {
										_2DRefName [NameNumber] = Wsheet.ParentWbook._Worksheets[DefinedName.topLeft.WsheetIndex].Cells[r, col].Value ?? string.Empty;
										NameNumber++;
									}
								}
								ResultStack.Push (_2DRefName);
							}
							else {
								ResultStack.Push (Wsheet.ParentWbook._Worksheets[DefinedName.topLeft.WsheetIndex].Cells[DefinedName.topLeft.RowIndex, DefinedName.topLeft.ColumnIndex].Value ?? string.Empty);
							}
							
							i = i + 4;
							break; 
						#endregion

						#region tRef
						case 0x24://tRef.
						case 0x44://tRef.
						case 0x64://tRef.
							RefArea = new short [2];
							RefArea [0] = BitConverter.ToInt16 (RPN, i + 1);
							RefArea [1] = RPN [i + 3];
							
							// An empty cell is pushed as string.Empty so that arithmetic reads it
							// as 0 and text joins it as nothing.
							if (Wsheet.Cells[RefArea[0], RefArea[1]].Value == null) {
								ResultStack.Push (string.Empty);
							}
							else {
								ResultStack.Push (Wsheet.Cells [RefArea [0], RefArea [1]].Value);
							}
                            
                            i = i + 4;
							break; 
						#endregion

						#region tArea
						case 0x25://tArea.
						case 0x45://tArea.
						case 0x65://tArea.
							RefArea = new short [4];
							RefArea [0] = BitConverter.ToInt16 (RPN, i + 1);
							RefArea [1] = RPN [i + 5];										

							RefArea [2] = BitConverter.ToInt16 (RPN, i + 3);
							RefArea [3] = RPN [i + 7];

							int Number = 0;
							short AreaRowCount;
							byte AreaColCount;
							try {
								// Rows at i + 1 and i + 3 and columns at i + 5 and i + 7 give the
								// size. Example: rows 0 to 1 and columns 0 to 2 give 2 × 3 = 6
								// values.
								AreaRowCount = (short)(RefArea[2] - RefArea[0] + 1);
								AreaColCount = (byte)(RefArea[3] - RefArea[1] + 1);

								if(AreaRowCount < 0 || AreaColCount < 0) {
									throw new AddressOfCellException("Index of last row > index of first row or index of last column > index of first column.");
								}
							}
							catch(Exception e) {
								throw new AddressOfCellException("Error of calculation of a cell address.", e);
							}

							_2DRef _2DRefAreaRel = new _2DRef(AreaRowCount * AreaColCount);
							// Values are stored row by row, column inside row, which is the order
							// SUM and variable functions receive them in.
							for (short j = RefArea [0]; j <= RefArea [2]; j++) {
								for (short y = RefArea [1]; y <= RefArea [3]; y++) {
									if (Wsheet.Cells[j , y].Value == null) {
										_2DRefAreaRel [Number] = string.Empty;
									}
									else {
										_2DRefAreaRel [Number] = Wsheet.Cells[j , y].Value;
									}
									Number++;
								}
							}
							
							ResultStack.Push (_2DRefAreaRel);
							
							i = i + 8;
							break; 
						 #endregion

                        #region tMemArea
                        case 0x29:
                        case 0x49:
                        case 0x69:
                            // Skips the 3-byte header; the for step adds 5 for each inner operand,
                            // so after both i sits on the closing 0x11 and the outer increment
                            // steps over it.
                            i = i + 3;
                            RefArea = new short [4];
                            for (int k = 0; k < 2; i = i + 5, k++) {
                                byte TokenID = RPN[i];
                                switch (TokenID) {
                                    case 0x23:
                                    case 0x43:
                                    case 0x63://tName.
                                        // A name end uses only its top-left cell as the corner of
                                        // the area.
                                        ExcelCellAddress BorderCell = 
                                            Wsheet.ParentWbook.defineCellNameList.GetCellName (BitConverter.ToInt16 (RPN, i + 1)).topLeft;
                                        RefArea [2 * k] = (short)BorderCell.RowIndex;
                                        RefArea [2 * k + 1] = (short)BorderCell.ColumnIndex;
                                        break;
                                    case 0x24:
                                    case 0x44:
                                    case 0x64://tRef.
                                        RefArea [2 * k] = BitConverter.ToInt16 (RPN, i + 1);
                                        RefArea [2 * k + 1] = RPN [i + 3];
                                        break;
                                    default:
                                        throw new AddressOfCellException ("");
                                }
                            }

                            int MemNumber = 0;
                            short MemRowCount;
                            short MemColCount;
                            try {
                                MemRowCount = (short)(RefArea[2] - RefArea[0] + 1);
                                MemColCount = (byte)(RefArea[3] - RefArea[1] + 1);

                                if(MemRowCount < 0 || MemColCount < 0) {
                                    throw new AddressOfCellException("Index of last row > index of first row or index of last column > index of first column.");
                                }
                            }
                            catch(Exception e) {
                                throw new AddressOfCellException("Error of calculation of a cell address.", e);
                            }

                            _2DRef _2DRefMemArea = new _2DRef(MemRowCount * MemColCount);
                            for (short j = RefArea [0]; j <= RefArea [2]; j++) {
                                for (short y = RefArea [1]; y <= RefArea [3]; y++) {
                                    if (Wsheet.Cells[j , y].Value == null) {
                                        _2DRefMemArea [MemNumber] = string.Empty;
                                    }
                                    else {
                                        _2DRefMemArea [MemNumber] = Wsheet.Cells[j , y].Value;
                                    }
                                    MemNumber++;
                                }
                            }

                            ResultStack.Push (_2DRefMemArea);
                            break;
                        #endregion

                        #region tRefErr
                        case 0x2A:
                        case 0x4A:
                        case 0x6A:
                            throw new AddressOfCellException("Name is overstep the limit.");
                        #endregion
                        #region tAreaErr
                        case 0x2B:
                        case 0x4B:
                        case 0x6B:
                            throw new AddressOfCellException("Name is overstep the limit.");
                        #endregion

						#endregion
						#region TRef3dA

						#region tRef3d
						case 0x3A://tRef3d.
						case 0x5A://tRef3d.
						case 0x7A://tRef3d.
							Int16[] _3DRef = new Int16[3];
							_3DRef [0] = 
								Wsheet.ParentWbook._3DRefs.GetExternSheet (RPN[i+1]).IndFirstSheet;

							_3DRef [1] = BitConverter.ToInt16 (RPN, i + 3);
							_3DRef [2] = RPN[i+5];

							// A first-sheet index outside the workbook raises
							// AddressOfCellException, returned as "#REF!".
							if (_3DRef[0] < 0 || _3DRef[0] >= Wsheet.ParentWbook._Worksheets.Count) {
								throw new AddressOfCellException("Index of worksheet is out of range.");
							}


							if (
								Wsheet.ParentWbook._Worksheets[_3DRef[0]].Cells[_3DRef[1], _3DRef[2]].Value == null) {
								ResultStack.Push (string.Empty);
							}
							else {
								ResultStack.Push (
								Wsheet.ParentWbook._Worksheets[_3DRef[0]].Cells[_3DRef[1], _3DRef[2]].Value);
							}
							
							i = i + 6;
							break; 
						#endregion

						#region tArea3d
						case 0x3B://tArea3d.
						case 0x5B://tArea3d.
						case 0x7B://tArea3d.
							Int16[] _3DRange = new Int16[6];

							_3DRange [0] = 
								Wsheet.ParentWbook._3DRefs.GetExternSheet (RPN[i+1]).IndFirstSheet;
							_3DRange [1] = 
								Wsheet.ParentWbook._3DRefs.GetExternSheet (RPN[i+1]).IndLastSheet;
							_3DRange [2] = BitConverter.ToInt16 (RPN, i + 3);
							_3DRange [3] = RPN[i+7];

							_3DRange [4] = BitConverter.ToInt16 (RPN, i + 5);
							_3DRange [5] = RPN[i+9];

							int Position = 0;
							short SheetCount;
							short RowCount;
							short ColCount;
							try {
								// Sheets, rows and columns multiply to the value count. Example:
								// sheets 0 to 2 over rows 0 to 1 in one column give 3 × 2 × 1 = 6.
								SheetCount = (short)(_3DRange[1] - _3DRange[0] + 1);
								RowCount = (short)(_3DRange[4] - _3DRange[2] + 1);
								ColCount = (short)(_3DRange[5] - _3DRange[3] + 1);
								if(RowCount<0||ColCount<0||SheetCount<0||_3DRange[0]<0||_3DRange[1]>=Wsheet.ParentWbook._Worksheets.Count){
									throw new AddressOfCellException(
										"Index of last row > index of first row or index of last column > index of first column or index of last worksheet > index of first worksheet.");
								}
							}
							catch(Exception e){
								throw new AddressOfCellException("Error of calculation of a cell address.", e);
							}

							_2DRef _2DRangeRef = new _2DRef (RowCount * ColCount * SheetCount);
							// Values are read sheet by sheet, then row by row, then column by
							// column, through each sheet's _Rows.
							for (short Sheet = _3DRange [0]; Sheet <= _3DRange [1]; Sheet++) {
								for (short Row = _3DRange [2]; Row <= _3DRange [4]; Row++) {
									for (short Col = _3DRange [3]; Col <= _3DRange [5]; Col++) {
										if (
											Wsheet.ParentWbook._Worksheets[Sheet]._Rows[Row][Col].Value == null) {
											_2DRangeRef [Position] = string.Empty;
										}
										else {
											_2DRangeRef [Position] = 
												Wsheet.ParentWbook._Worksheets[Sheet]._Rows[Row][Col].Value;																				
										}
										Position++;
									}
								}
							}
							ResultStack.Push (_2DRangeRef);
							
							i = i + 10;
							break; 
						#endregion
						#endregion
						
                        #region Unsupported codes.
                        default:
                            // Any token id without a case, such as tErr, stops evaluation with
                            // FormulaException, returned as "#N/A".
                            throw new FormulaException ("Formula expression contains unrecognized codes.");                            
						#endregion
					}
				}
			}
            #region Exception realizasion
            catch (OperandOfFunctionException) {
                // Each catch below returns the spreadsheet error string for its exception type in
                // place of a value; exception types not listed pass on to the caller.
                return "#VALUE!";
            }
            catch (DivideByZeroException) {
                return "#DIV/0!";
            }
            catch (AddressOfCellException) {
                return "#REF!";
            }
            catch (NotFoundOperandException) {
                return "#NAME?";
            }
            catch (IdOfFunctionException) {
                return "#NAME?";
            }
            catch (ArgumentNullException) {
                return "#NULL!";
            }
            catch (OverflowException) {
                return "#NUM!";
            }
            catch (FormulaException) {
                return "#N/A";
            }
            #endregion

			#endregion

            // Well-formed RPN leaves exactly the formula's value on top of the stack.
            return ResultStack.Pop ();
        }

        #region Finding cell usage in formula.
        
		/// <summary>
		/// Lists the cell objects a formula reads: names, single cells, areas and 3D references,
		/// each stepped over by payload size. ParentCell is used only for whole-column 3D areas,
		/// where it is added to each column's UsedInCell list instead of listing cells.
		/// </summary>
		public static ArrayList FindUsedCells(byte[] RPN, BasicExcelCell ParentCell, ExcelWorksheet Wsheet) {
			ArrayList UsedCells = new ArrayList ();
            short[] RefArea;

            for (int i = 0; i < RPN.Length; ++i) {
                switch (RPN [i]) {
                    #region Skip cases
                    #region 1
                    // tStr takes 3 + count << wide bytes; adding count + 2 and the loop's
                    // increment moves to the next token.
                    case 0x17://tStr.
                        Int16 StringBytes = (Int16)(RPN [i + 1] << (RPN [i + 2] & 1));
                        i = i + StringBytes + 2;
                        break;
                    case 0x19://tAttr.												
							i = i + 3;
							break;
                    case 0x1C://tErr.
                    case 0x1D://tBool.
                        i = i + 1;
						break;
                    case 0x1E://tInt.
                        i = i + 2;
						break;
                    #endregion 
                    #region 2
                    case 0x21://FunctionID .
                    case 0x41://FunctionID .
                    case 0x61://FunctionID .                        
						i = i + 2;
						break;
                    case 0x22://FunctionVariableID .
                    case 0x42://FunctionVariableID .
                    case 0x62://FunctionVariableID .
						i = i + 3;
						break;
					#endregion 
					#region 3
					case 0x1F://tNum.
                        i = i + 8;
						break;                    
                    // Only the 3-byte header of tMemArea is skipped, so the tName and tRef tokens
                    // inside are visited as ordinary tokens, and the closing 0x11 falls to
                    // default.
                    case 0x29://tMemArea.
                    case 0x49://tMemArea.
                    case 0x69://tMemArea.
                        i = i + 3;
                        break;
                    case 0x2A://tRefErr.
                    case 0x4A://tRefErr.
                    case 0x6A://tRefErr.
                        i = i + 4;
                        break;
                    case 0x2B://tAreaErr.
                    case 0x4B://tAreaErr.
                    case 0x6B://tAreaErr.
                        i = i + 8;
                        break;
                    #endregion
                    #endregion 
                    #region RefA
                    case 0x23://tName.
                    case 0x43://tName.
                    case 0x63://tName.
                        // Every cell of the named rectangle on its top-left sheet is added; a
                        // single-cell name adds one.
                        CellName NameToCells = 
							Wsheet.ParentWbook.defineCellNameList.GetCellName(BitConverter.ToInt16(RPN, i + 1));
                        for (int r = NameToCells.topLeft.RowIndex; r <= NameToCells.bottomRight.RowIndex; r++)
                            for (int c = NameToCells.topLeft.ColumnIndex; c <= NameToCells.bottomRight.ColumnIndex; c++)
                                UsedCells.Add(Wsheet.ParentWbook._Worksheets[
                                    NameToCells.topLeft.WsheetIndex].Rows[r][c]);
                        i = i + 4;
						break;
                    #endregion 
                    #region TRefA
                    case 0x24://tRef.
                    case 0x44://tRef.
                    case 0x64://tRef.
                        short[] Ref = new short [2];                                                
                        Ref[0] = BitConverter.ToInt16(RPN, i+1);
                        Ref[1] = RPN[i + 3];

						// Negative indexes, as written for "#REF!" cells, add nothing.
						if (Ref[0] >= 0 && Ref[1] >= 0)
							UsedCells.Add(Wsheet.Rows[Ref[0]][Ref[1]]);
                        i = i + 4;                        
                        break;
					#endregion 
					#region RefArea
					case 0x25://tArea.
                    case 0x45://tArea.
                    case 0x65://tArea.
						RefArea = new short [4];
						RefArea [0] = BitConverter.ToInt16 (RPN, i + 1);
						RefArea [1] = RPN [i + 5];                                                

						RefArea [2] = BitConverter.ToInt16 (RPN, i + 3);
						RefArea [3] = RPN [i + 7];

						short RowCount = (short)(RefArea[2] - RefArea[0] +1);
						byte ColCount = (byte)(RefArea[3] - RefArea[1] + 1);

						// An area whose last row comes before its first adds no cells.
						if (RowCount >= 0 && ColCount >= 0) {
							for (short r = RefArea[0]; r <= RefArea[2]; r++) {
								for (short c = RefArea[1]; c <= RefArea[3]; c++) {
									UsedCells.Add(Wsheet.Rows[r][c]);}}}

						i = i + 8;
						break;
					#endregion 
					#region TRef3dA
					
					case 0x3A://tRef3d.
					case 0x5A://tRef3d.
					case 0x7A://tRef3d.
						Int16[] _3DRef = new Int16[4];
						// Here the sheet-entry index is read as a 2-byte value at i + 1, and both
						// first and last sheet come from it.
						_3DRef [0] = 
							Wsheet.ParentWbook._3DRefs.GetExternSheet (BitConverter.ToInt16(RPN, i + 1)).IndFirstSheet;
						_3DRef [1] = 
							Wsheet.ParentWbook._3DRefs.GetExternSheet (BitConverter.ToInt16(RPN, i + 1)).IndLastSheet;

						_3DRef [2] = BitConverter.ToInt16 (RPN, i + 3);
						_3DRef [3] = RPN[i+5];

						// Cells are listed only when both sheet indexes lie inside the workbook;
						// one cell is added per sheet in the range.
						if(_3DRef[0]>-1 && _3DRef[1]>-1 && 
							_3DRef[0]<Wsheet.ParentWbook._Worksheets.Count && 
							_3DRef[1]<Wsheet.ParentWbook._Worksheets.Count){
							for(int j = _3DRef[0]; j <= _3DRef[1]; ++j) {
								UsedCells.Add(
									Wsheet.ParentWbook._Worksheets[j].Rows[_3DRef[2]][_3DRef[3]]);
							}
						}
						i = i + 6;
						break; 
                    #endregion 
					#region TRef3dA
					
                    case 0x3B://tArea3d.
					case 0x5B://tArea3d.
					case 0x7B://tArea3d.
						Int16[] _3DRange = new Int16[6];
						
						_3DRange [0] = 
							Wsheet.ParentWbook._3DRefs.GetExternSheet (BitConverter.ToInt16(RPN, i + 1)).IndFirstSheet;
						_3DRange [1] = 
							Wsheet.ParentWbook._3DRefs.GetExternSheet (BitConverter.ToInt16(RPN, i + 1)).IndLastSheet;

						_3DRange [2] = BitConverter.ToInt16 (RPN, i + 3);
						_3DRange [3] = RPN[i+7];

						_3DRange [4] = BitConverter.ToInt16 (RPN, i + 5);
						_3DRange [5] = RPN[i+9];
						
						if(_3DRange[0]>-1 && _3DRange[1]>-1 && 
							_3DRange[0]<Wsheet.ParentWbook._Worksheets.Count && 
							_3DRange[1]<Wsheet.ParentWbook._Worksheets.Count){
							for(int j = _3DRange[0]; j <= _3DRange[1]; ++j) {
                                // Rows of -1 at both ends mark whole columns; ParentCell is then
                                // registered on each column's UsedInCell list instead of adding
                                // cells.
                                if(_3DRange[2] == -1 && _3DRange[4] == -1) {
                                    for(int k = _3DRange[3]; k <= _3DRange[5]; ++k) {
                                        Wsheet.ColumnWidths.Values[k].UsedInCell.Add(ParentCell);
                                    }
                                }
                                else {
                                    for(int k = _3DRange[2]; k<=_3DRange[4]; ++k) {
                                        for(int y = _3DRange[3]; y<=_3DRange[5]; ++y) {
                                            UsedCells.Add(
                                                Wsheet.ParentWbook._Worksheets[j].Rows[k][y]);                                            
                                        }
                                    }
                                }
							}
						}
						i = i + 10;
						break; 
					#endregion 
					#region Unsupported codes.
					default:
						break;
                    #endregion
                }
			}

			return UsedCells;
		}

		#endregion        
        #region Formating methods for Shrfmla\Array
        #region Replacement RefN to Ref for cells of SHRFMLA.
        /// <summary>
        /// Builds the RPN of one cell of a shared formula: each tRefN (0x2C, 0x4C, 0x6C) becomes
        /// tRef (0x24, 0x44, 0x64) with the cell's own row and column added to the stored offsets.
        /// Other tokens are stepped over by payload size, and ShrFrma.Data is left unchanged.
        /// </summary>
        internal static byte[] ReplaceRefNToRef (int RowIndex, int ColIndex, SHRFMLA ShrFrma) {
            ushort RowOffset;
            sbyte ColOffset;
            short NewRow;
            byte NewCol;
            byte[] Bytes;
            // Works on a copy so the shared data can serve every cell of the group.
            byte[] NewRPN = new byte [ShrFrma.Data.Length];
            ShrFrma.Data.CopyTo (NewRPN, 0);
            for (int j = 0; j < NewRPN.Length; j++) {
                if (NewRPN [j] == 0x2C || NewRPN [j] == 0x2C + 0x20 || NewRPN [j] == 0x2C + 0x40) {
                    if (NewRPN [j] == 0x2C) NewRPN [j] = 0x24;
                    else if (NewRPN [j] == 0x2C + 0x20) NewRPN [j] = 0x24 + 0x20;
                    else NewRPN [j] = 0x24 + 0x40;

                    // The row offset is read unsigned and the sum cast to short, so it wraps by
                    // 65536. Example: offset 0xFFFF in row 5 gives 5 + 65535 = 65540, cast to 4,
                    // one row above.
                    RowOffset = BitConverter.ToUInt16 (NewRPN, j + 1);

                    ColOffset = (sbyte)NewRPN [j + 3];                    

                    // The column offset is a signed byte, so 0xFF with ColIndex 3 gives column 2.
                    NewRow = (short)(RowIndex + RowOffset);
					NewCol = (byte)(ColIndex + ColOffset);

					Bytes = BitConverter.GetBytes (NewRow);
					NewRPN [j + 1] = Bytes [0];
					NewRPN [j + 2] = Bytes [1];

					NewRPN [j + 3] = NewCol;

                    // Steps over the rest of the 5-byte token; the flag byte at j + 4 is kept.
                    j = j + 4;
                }
                // Every other token is stepped over with its payload, so a constant or an index
                // whose byte equals a tRefN id is not rewritten.
                else if (NewRPN [j] == 0x17) {
                    j = j + (NewRPN [j + 1] << (NewRPN [j + 2] & 1)) + 2;
                }
                else if (NewRPN [j] == 0x1C || NewRPN [j] == 0x1D) {
                    j = j + 1;
                }
                else if (NewRPN [j] == 0x1E || NewRPN [j] == 0x21 || NewRPN [j] == 0x41 || NewRPN [j] == 0x61) {
                    j = j + 2;
                }
                else if (NewRPN [j] == 0x19 || NewRPN [j] == 0x22 || NewRPN [j] == 0x42 || NewRPN [j] == 0x62) {
                    j = j + 3;
                }
                else if (NewRPN [j] == 0x23 || NewRPN [j] == 0x43 || NewRPN [j] == 0x63 ||
                    NewRPN [j] == 0x24 || NewRPN [j] == 0x44 || NewRPN [j] == 0x64 ||
                    NewRPN [j] == 0x2A || NewRPN [j] == 0x4A || NewRPN [j] == 0x6A) {
                    j = j + 4;//tName, tRef, tRefErr.
                }
                else if (NewRPN [j] == 0x3A || NewRPN [j] == 0x5A || NewRPN [j] == 0x7A) {
                    j = j + 6;//tRef3d.
                }
                else if (NewRPN [j] == 0x1F || NewRPN [j] == 0x25 || NewRPN [j] == 0x45 || NewRPN [j] == 0x65 ||
                    NewRPN [j] == 0x2B || NewRPN [j] == 0x4B || NewRPN [j] == 0x6B ||
                    NewRPN [j] == 0x2D || NewRPN [j] == 0x4D || NewRPN [j] == 0x6D) {
                    j = j + 8;//tNum, tArea, tAreaErr, tAreaN.
                }
                else if (NewRPN [j] == 0x3B || NewRPN [j] == 0x5B || NewRPN [j] == 0x7B) {
                    j = j + 10;//tArea3d.
                }
            }
            return NewRPN;
        } 
        #endregion
        #region Replacement RefN to Ref for for replication.
        /// <summary>
        /// Moves every tRef and tArea index past Index by one row or one column in place: forward
        /// on an insert, back on a removal. Other tokens are stepped over by payload size.
        /// </summary>
        internal static void ReplaceRef (ref byte[] RPN, int Index, bool IsRow, bool IsAdd) {
            short[] Ref;
            sbyte ColChange = 0;
            sbyte RowChange = 0;            
            byte[] Bytes;

            if (IsRow) {
                if (IsAdd) RowChange++;
                else RowChange--;
            }

            else {
                if (IsAdd) ColChange++;
                else ColChange--;
            }
            // An insert moves the references at Index as well, a removal only those past it.
            if (IsAdd) Index--;

            for (int i = 0; i < RPN.Length; i++) {
                switch (RPN[i]) {
                    #region tRefA
                    case 0x24:
                    case 0x44:
                    case 0x64:
                        Ref = new short [2];
                        Ref [0] = BitConverter.ToInt16 (RPN, i + 1);
						Ref [1] = RPN[i+3];

						// Rows and columns are both compared with the same Index, but only the
						// change for the chosen axis is non-zero. Example: inserting at row 3
						// moves row 3 to 4 and leaves row 2.
						if (Ref [0] > Index) Ref [0] += RowChange;
                        if (Ref [1] > Index) Ref [1] += ColChange;

                        // The new values are written back into the same positions they were read
                        // from.
                        Bytes = BitConverter.GetBytes (Ref [0]);
                        RPN [i + 1] = Bytes [0];
                        RPN [i + 2] = Bytes [1];

                        RPN [i + 3] = (byte)Ref [1];

                        i = i + 4;
                        break;
					#endregion 
					#region tAreaA
					case 0x25://tAreaA.
                    case 0x65://tAreaA.
                    case 0x45://tAreaA.
						Ref = new short [4];
						Ref [0] = BitConverter.ToInt16 (RPN, i + 1);
						Ref [1] = RPN[i+5];

						Ref [2] = BitConverter.ToInt16 (RPN, i + 3);
						Ref [3] = RPN[i+7];


						// Each of the four area fields is tested on its own, so an area spanning
						// the edited row grows or shrinks at its far end only.
						if (Ref [0] > Index) Ref [0] += RowChange;
                        if (Ref [1] > Index) Ref [1] += ColChange;
                        if (Ref [2] > Index) Ref [2] += RowChange;
                        if (Ref [3] > Index) Ref [3] += ColChange;

                        Bytes = BitConverter.GetBytes (Ref [0]);
                        RPN [i + 1] = Bytes [0];
                        RPN [i + 2] = Bytes [1];

                        RPN [i + 5] = (byte)Ref [1];

                        Bytes = BitConverter.GetBytes (Ref [2]);

                        RPN [i + 3] = Bytes [0];
                        RPN [i + 4] = Bytes [1];

                        RPN [i + 7] = (byte)Ref [3];

                        i = i + 8;
						break;
					#endregion 
					#region Skip 1
					case 0x1C://tErr.
					case 0x1D://tBool.
						i = i + 1;
						break;
					#endregion
					#region Skip 2
					case 0x1E://tInt.
                    case 0x21://tFunc.
					case 0x41://tFunc.
					case 0x61://tFunc.
						i = i + 2;
						break;
					#endregion
					#region Skip 3
					case 0x19://tAttr.
					case 0x22://tFuncVar.
					case 0x42://tFuncVar.
					case 0x62://tFuncVar.
						i = i + 3;
						break;
					#endregion
					#region Skip 4, 6, 8, 10
					case 0x23://tName.
					case 0x43://tName.
					case 0x63://tName.
						i = i + 4;
						break;
					case 0x3A://tRef3d.
					case 0x5A://tRef3d.
					case 0x7A://tRef3d.
						i = i + 6;
						break;
					case 0x1F://tNum.
						i = i + 8;
						break;
					case 0x3B://tArea3d.
					case 0x5B://tArea3d.
					case 0x7B://tArea3d.
						i = i + 10;
						break;
					#endregion
					#region tStr
					case 0x17:
						short StringBytes = (short)(RPN [i + 1] << (RPN [i + 2] & 1));
						i = i + StringBytes + 2;
						break;
					#endregion
                }
			}
            
		}
		
		#endregion
        #region Replacement AreaN to Area.
        /// <summary>
        /// Turns tAreaN tokens into tArea in place: the id drops by 8 (0x2D to 0x25), RowIndex is
        /// added to both signed row offsets, and ColumnIndex to both column bytes. Other tokens are
        /// stepped over by payload size.
        /// </summary>
        internal static void ReplaceAreaNToArea (ref byte[] OriginalRPN, int RowIndex, int ColumnIndex) {
            for(int i = 0; i< OriginalRPN.Length;i++){
                byte ID = OriginalRPN[i];
                if(ID == 0x17){
                    i = i + (OriginalRPN [i + 1] << (OriginalRPN [i + 2] & 1)) + 2;
                }
                else if(ID == 0x1C || ID == 0x1D){
                    i = i + 1;
                }
                else if(ID == 0x19 || ID == 0x22 || ID == 0x42 || ID == 0x62){
                    i = i+3;
                }
                else if (ID == 0x1E || ID == 0x21 || ID == 0x41 || ID == 0x61) {
                    i = i + 2;
                }
                else if (ID == 0x23 || ID == 0x43 || ID == 0x63 || ID == 0x24 || ID == 0x44 || ID == 0x64) {
                    i = i + 4;
                }
                else if (ID == 0x1F || ID == 0x25 || ID == 0x65 || ID == 0x45) {
                    i = i + 8;
                }
                else if (ID == 0x3A || ID == 0x5A || ID == 0x7A) {
                    i = i + 6;
                }
                else if (ID == 0x3B || ID == 0x5B || ID == 0x7B) {
                    i = i + 10;
                }
                else if (ID == 0x2D || ID == 0x4D || ID == 0x6D) {
                    // Subtracting 8 keeps the class bits, so 0x4D becomes 0x45 and 0x6D becomes
                    // 0x65.
                    OriginalRPN[i] -= 8;
                    Int16 RowOffset;
                    RowOffset = BitConverter.ToInt16 (OriginalRPN, i + 1);
                    // Rows are signed offsets, so an offset of -2 with RowIndex 10 gives row 8.
                    Int16 NewIndex = (Int16)(RowIndex+ RowOffset);
                    byte[] Bytes = BitConverter.GetBytes (NewIndex);
                    OriginalRPN[i+1] = Bytes[0];
                    OriginalRPN[i+2] = Bytes[1];

                    RowOffset = BitConverter.ToInt16 (OriginalRPN, i + 3);
                    NewIndex = (Int16)(RowIndex + RowOffset);

                    Bytes = BitConverter.GetBytes (NewIndex);
                    OriginalRPN[i+3] = Bytes[0];
                    OriginalRPN[i+4] = Bytes[1];

                    // The byte addition wraps by 256, so a stored 0xFF with ColumnIndex 3 gives
                    // column 2, one column to the left.
                    OriginalRPN[i+5] += (byte)ColumnIndex;
                    OriginalRPN[i+7] += (byte)ColumnIndex;
                }
            }
        } 
        #endregion
        #region Recalculation of ref for each cell.
        /// <summary>
        /// This function return RPN of SHRFMLA for each current cell.
        /// This function used to replacing relative references
        /// to any cells depending on the location of current cell on worksheet.
        /// </summary>
        /// <param name="RowIndex">Index of row containing current cell on the worksheet.</param>
        /// <param name="ColIndex">Index of column containing current cell on the worksheet.</param>
        /// <param name="Wsheet">Object ExcelWorksheet containing the cells.</param>
        /// <param name="ShrFrma">Object SHRFMLA containing RPN of shared formula.</param>
        internal static byte[] GetValidRPN (int RowIndex, int ColIndex, ExcelWorksheet Wsheet, SHRFMLA ShrFrma) {
            // Copies the shared RPN and adds RowIndex and ColIndex to every tRef, so the shared
            // bytes stay as they were. Example: stored row 2 with RowIndex 10 becomes 12; the
            // column byte wraps by 256.
            byte[] RPN = new byte [ShrFrma.RPN.Length];
            ShrFrma.RPN.CopyTo (RPN, 0);

			#region Replace Ref
			for (int i = 0; i < RPN.Length; i++) {
				switch (RPN[i]) {
                    #region Skip one byte.
					case 0x1D://tBool.
						i = i + 1;
						break;
                    #endregion
                    #region Skip two byte.
					case 0x1E://tInt.
					case 0x21://tFunc.
					case 0x41://tFunc.
					case 0x61://tFunc.
						i = i + 2;
						break; 
                    #endregion
					#region Skip three byte.
					case 0x22://tFuncVar.
					case 0x42://tFuncVar.
					case 0x62://tFuncVar.						
						i = i +3;
						break; 
                    #endregion
                    #region tRefA
                    case 0x24:
					case 0x44:
					case 0x64:
						Int16 Row = BitConverter.ToInt16 (RPN, i + 1);
                        // The row sum is cast to short before being written back as two bytes.
                        byte[] Bytes = BitConverter.GetBytes((short)(Row + RowIndex));
                        RPN[i+1] = Bytes[0];
                        RPN[i+2] = Bytes[1];

                        // The flag byte at i + 4 is left as stored.
                        RPN[i+3] = (byte)(RPN[i+3] + ColIndex);

                        i = i + 4;
						break; 
					#endregion
					#region Skip 8 byte.
					case 0x1F://tNum.
					case 0x25://tAreaA.
					case 0x65://tAreaA.
					case 0x45://tAreaA.
                        i = i + 8;
						break; 
					#endregion
					#region Skip 6 byte.
					case 0x3A://tRef3d.
					case 0x5A://tRef3d.
					case 0x7A://tRef3d.
                        i = i + 6;
						break; 
                    #endregion
                    #region Skip 10 byte.
                    case 0x3B://tArea3d.
					case 0x5B://tArea3d.
					case 0x7B://tArea3d.
                        i = i +10;
						break; 
					#endregion

                    #region tStr
                    case 0x17://tStr.
						Int16 StringBytes = (Int16)(RPN [i + 1] << (RPN [i + 2] & 1));
						i = i + StringBytes +2;						 
						break;
					#endregion
                    #region Unsupported codes.
                    default:                        
						break;
                    #endregion
                }
			}
			#endregion

			return RPN;
        } 
        #endregion
        #endregion
        /// <summary>
        /// Reports whether any tRef3d or tArea3d points to a sheet entry whose first sheet is
        /// negative or whose lookup raises ExcelIndexException; other tokens are stepped over by
        /// payload size.
        /// </summary>
        internal static bool IsRefOnMissingSpreadsheet (byte[] RPN, ExcelWorksheet Wsheet) {
            bool IsMissingSheet = false;
            for (int i = 0; i < RPN.Length; ++i) {
                switch (RPN[i]) {
                    #region Skip cases
                    #region tStr
                    case 0x17://tStr.
                        short StringBytes = (short)(RPN [i + 1] << (RPN [i + 2] & 1));
                        i = i + StringBytes + 2;
                        break;
                    #endregion
                    #region 1
					case 0x1C : //tErr.
					case 0x1D : //tBool.
                        i = i + 1;
                        break;
                    #endregion 
                    #region 2
					case 0x1E://tInt.
                    case 0x21://FunctionID .
                    case 0x41://FunctionID .
                    case 0x61://FunctionID .
                        i = i + 2;
						break;
                    #endregion 
                    #region 3
                    case 0x19://tAttr.
                    case 0x22://FunctionVariableID .
                    case 0x42://FunctionVariableID .
                    case 0x62://FunctionVariableID .
                        i = i + 3; 
						break;
                    #endregion
                    #endregion 
                    #region TRefA
                    case 0x23://tName.
                    case 0x43://tName.
                    case 0x63://tName.
                    case 0x24://tRef.
                    case 0x44://tRef.
                    case 0x64://tRef.
                        i = i + 4;
						break;
					#endregion 
					#region RefArea
					case 0x1F://tNum.
					case 0x25://tArea.
                    case 0x45://tArea.
                    case 0x65://tArea.
						i = i + 8;
						break;
					#endregion 
					#region TRef3dA
					
					case 0x3A://tRef3d.
					case 0x5A://tRef3d.
					case 0x7A://tRef3d.
						// A missing entry and a negative first sheet are treated alike.
						try {
							if (Wsheet.ParentWbook._3DRefs.GetExternSheet(BitConverter.ToInt16(RPN, i + 1)).IndFirstSheet < 0)
								IsMissingSheet = true;
                        }
                        catch(ExcelIndexException) {
                            IsMissingSheet = true;
                        }
						
						i = i + 6;
						break; 
                    #endregion 
					#region TRef3dA
					
                    case 0x3B://tArea3d.
					case 0x5B://tArea3d.
					case 0x7B://tArea3d.
						try {
							if (Wsheet.ParentWbook._3DRefs.GetExternSheet(BitConverter.ToInt16(RPN, i + 1)).IndFirstSheet < 0)
								IsMissingSheet = true;
                        }
                        catch(ExcelIndexException) {
                            IsMissingSheet = true;
                        }
						
						i = i + 10;
						break; 
					#endregion 
					#region Unsupported codes.
					default:		
						break;
                    #endregion
                }
                // The scan stops at the first such reference.
                if (IsMissingSheet) break;
            }

            return IsMissingSheet;
        }
		
		#region Conversion method.
		/// <summary>
		/// Replaces every comma outside double-quoted text with ';', so Parse needs only one
		/// argument separator. Example: IF(A1="a,b",1,2) becomes IF(A1="a;b"...) only outside
		/// quotes, giving IF(A1="a,b";1;2).
		/// </summary>
		private static string CommaToSemicolon (string Formula) {
			bool InQuotes = false; //How next comma processed. Value True , if you are processed within quotes.
			for(int i = 0; i< Formula.Length; i++) {
				// Each quote flips InQuotes, so text between a pair of quotes keeps its commas.
				if(Formula[i] == '"') {
					if(InQuotes == true) InQuotes = false;
					else InQuotes = true;
				}
				// Remove followed by Insert keeps the length, so i stays aligned with the next
				// character.
				if(Formula[i] == ',' && InQuotes == false) {
					Formula = Formula.Remove(i, 1);
					Formula = Formula.Insert(i, ";");
				}
			}
			return Formula;
		}
		
		/// <summary>
		/// Returns the text between the bracket at StartInd and its matching ')'. Example:
		/// "SUM(A1;(B1))" with StartInd 3 gives "A1;(B1)". It returns an empty string when the
		/// brackets never close.
		/// </summary>
		private static string GetBracketContent(string Formula, int StartInd) {
			byte BracketDepth = 0;			
			string Content = "";
			for(int i = StartInd; i<Formula.Length; i++) {
				if(Formula[i] == '(') BracketDepth++;
				if(Formula[i] == ')') BracketDepth--;
				// Depth returns to 0 only at the bracket that matches the one at StartInd, since
				// inner pairs raise and lower it in turn.
				if(BracketDepth == 0) {
					Content = Formula.Substring(StartInd + 1, i - StartInd - 1);
					break;
				}
			}
			return Content;
		}

		/// <summary>
		/// Adds the class bits to a base token id: 0x20 for 'R', 0x40 for 'V', 0x60 for 'A', taken
		/// from Func.ParamClass at the current argument. Example: ParamClass "VR", a fixed
		/// function, second argument (Count 1) and base 0x04 give 0x24.
		/// </summary>
		private static byte GetIDOfRef (Function Func, byte Count, byte Type, char LeftChar, char RightChar) {
			
			byte IDOfRef = Type;

            // Any ParamClass letter other than R, V or A raises an exception that names the
            // function.
            if (Func != null) {

                // A variable-argument function counts its arguments from 1 (Parse), a fixed one from 0.
                char IDClass = Func.ParamClass[Func.IsFuncVar ? Count - 1 : Count];
                switch (IDClass)
                {
                    case 'R': IDOfRef = (byte)(IDOfRef + 0x20);
                        break;
                    case 'V': IDOfRef = (byte)(IDOfRef + 0x40);
                        break;
                    case 'A': IDOfRef = (byte)(IDOfRef + 0x60);
                        break;
                    default: throw new Exception("Incorrect " + Func.LocalName + ".ParamClass. " + IDClass);
                }
            }
            else {
                // Outside a function call every reference gets the value class, so a single cell
                // is 0x44.
                IDOfRef = (byte)(IDOfRef + 0x40);
            }

			return IDOfRef;
		}

		/// <summary>
		/// Builds a zero-filled error reference: 9 bytes with base 0x0B for an area, 5 bytes with
		/// base 0x0A otherwise. The class comes from Func.ParamClass only when neither neighbouring
		/// character is an operator; otherwise 0x40 is used.
		/// </summary>
		private static byte[] GetIDOfRefErr (Function Func, byte Count, bool Type, char LeftChar, char RightChar) {

			byte IDOfRef;
			byte[] result;
			if(Type){
				IDOfRef = 0x0B ;
				result = new byte[9]; 
			}
			else{
				IDOfRef = 0x0A;
				result = new byte[5];
			}

            // A ParamClass letter other than R, V or A leaves the base id unchanged here, without
            // an exception.
            if (!(Func == null) && 
                !Functions.IsOperator(LeftChar) && !Functions.IsOperator(RightChar)) {
				switch (Func.ParamClass[Func.IsFuncVar ? Count - 1 : Count]) {
					case 'R': IDOfRef = (byte)(IDOfRef + 0x20);
						break;
					case 'V': IDOfRef = (byte)(IDOfRef + 0x40);
						break;
					case 'A': IDOfRef = (byte)(IDOfRef + 0x60);
						break;
				}
			}
			else IDOfRef = (byte)(IDOfRef + 0x40);

			result[0] = IDOfRef;

			return result;
		}

		/// <summary>
		/// Turns a parsed tRef or tArea into tRef3d or tArea3d with IndRef as two bytes after the
		/// id. Example: 0x44 reads as "44", giving 0x50 + 0x0A = 0x5A, then the two IndRef bytes,
		/// then the original row, column and flag bytes.
		/// </summary>
		private static byte[] GetIDOf3DRef (byte[] RPN, short IndRef) {			
			byte Ref3dID;
			byte[] IndRefBytes;			
			byte[] NewRPN = new byte[RPN.Length + 2];			
			// The two hex digits of the id give its class (2, 4, 6) and its type (4 for tRef, 5
			// for tArea).
			string IDHex = string.Format ("{0:X}", RPN[0]);			
			char[] IDChar = IDHex.ToCharArray ();			
			// The original bytes land from index 2; the loop below overwrites indexes 1 and 2 with
			// IndRef, so the original id byte is replaced and the payload follows from index 3.
			RPN.CopyTo (NewRPN, 2);

			switch(IDChar[0]) {
				case '2': Ref3dID = 0x30; break;
				case '4': Ref3dID = 0x50; break;
				case '6': Ref3dID = 0x70; break;
				default: throw new Exception ("Incorrect ID of tRef. ID == " + IDChar[0]);
			}
			
			// Type 4 (tRef) becomes 0x?A and type 5 (tArea) becomes 0x?B.
			if(IDChar[1] == '4') Ref3dID = (byte)(Ref3dID + 0x0A);
			else if(IDChar[1] == '5') Ref3dID = (byte)(Ref3dID + 0x0B);
			else {
				throw new Exception ("Incorrect ID of tRef. ID == " + IDChar[0]);
			}
			
			NewRPN[0] = Ref3dID;
			// BitConverter's byte order matches how GetExternSheet indexes are read back from the
			// same bytes.
			IndRefBytes = BitConverter.GetBytes (IndRef);
			for(byte k = 1; k < 3; k++) {
				NewRPN[k] = IndRefBytes[k - 1];
			}			
			return NewRPN;
		}
        
		/// <summary>
		/// Chooses tFunc (0x01) for fixed functions or tFuncVar (0x02) for variable ones, then adds
		/// the class bits of Func.RetClass. Example: a variable function returning 'V' gives 0x42.
		/// </summary>
		private static byte GetIDOfRetFunc (Function Func) {
			
			byte IdRetFunc;
			if(Func.IsFuncVar) IdRetFunc = 0x02;
			else IdRetFunc = 0x01;

			// A RetClass other than R, V or A raises an exception naming the function.
			char IDClass = Func.RetClass;
			switch (IDClass) {
				case 'R': IdRetFunc = (byte)(IdRetFunc + 0x20);
					break;
				case 'V': IdRetFunc = (byte)(IdRetFunc + 0x40);
					break;
				case 'A': IdRetFunc = (byte)(IdRetFunc + 0x60);
					break;
				default: throw new Exception ("Incorrect " + Func.LocalName + ".RetClass. " + Func.RetClass);
			}
			return IdRetFunc;
		}

		/// <summary>
		/// BitConverter writes in the host's byte order, and every reader here uses BitConverter
		/// too, so short values read back unchanged.
		/// </summary>
		private static void AddBytes (ref List<byte> RPN, short Value) {
			byte[] ValtoBytes = BitConverter.GetBytes (Value);
			RPN.AddRange (ValtoBytes);
		}

		private static void AddBytes (ref List<byte> RPN, double Value) {
			byte[] ValtoBytes = BitConverter.GetBytes (Value);
			RPN.AddRange (ValtoBytes);
		}
		/// <summary>
		/// Moves the stacked operators to the RPN down to the last argument mark or open bracket.
		/// Only a closing bracket (CloseBracket) takes the open bracket off and adds tParen.
		/// </summary>
		private static void SetOrerators (ref Stack<byte> stack, ref List<byte> RPN, bool CloseBracket = false) {
			byte OperatorID;
			// Group 0 binds tightest (unary minus and plus), then percent, power, multiply and
			// divide, add and subtract, and last the comparisons and concatenation.
			byte[][] PriorityGroups = new byte[][] { new byte[] { 0x13, 0x12 }, 
				new byte[] { 0x14 }, 
				new byte[] { 0x07 }, 
				new byte[] { 5, 6 }, 
				new byte[] { 0x03, 0x04 }, 
				new byte[] { 0x08, 0x0C, 0x0A, 0x0B, 0x0E, 0x09, 0x0D }
			};
			List<byte> Popped = new List<byte> ();
			if (stack.Count > 0) {
				while (stack.Count > 0) {
					// Without CloseBracket an open bracket stops the loop and stays; an argument
					// mark 0x17 is popped and then ends it.
					if (stack.Peek () == 0x15 && !CloseBracket) break;
					OperatorID = stack.Pop ();
					Popped.Add (OperatorID);
					if (OperatorID == 0x17 || OperatorID == 0x15) break;
				}

				// Popped operators are written group by group, tightest first, not in pop order.
				// Example: with '+' under '*', popping gives *, + and the output is * then +. 0x15
				// and 0x17 are in no group and are dropped.
				for (int i = 0; i < PriorityGroups.Length; i++) {
					for (int j = 0; j < PriorityGroups[i].Length; j++) {
						for (int k = 0; k < Popped.Count; k++) {
							if (PriorityGroups[i][j] == Popped[k]) {
								RPN.Add (Popped[k]);
							}
						}
					}
				}
				int Last = Popped.Count - 1;
				// tParen is written only when the loop ended by popping the open bracket.
				if (Last >= 0 && Popped[Last] == 0x15) RPN.Add (0x15);
			}
		}

		/// <summary>
		/// Returns 1 when the first operator binds more loosely than the stack top, 0 when they
		/// bind alike, and -1 when it binds tighter, the stack is empty or the top is an open
		/// bracket. Ids in no group count as group 0.
		/// </summary>
		private static int GetPriorityOfOperator (byte FirstOperatorId, Stack<byte> stack) {
			byte SecondOperatorID;
			int PriorityOfFirstOper = 0;
			int PriorityOfSecondOper = 0;

			// With nothing on the stack there is nothing to pop, so the caller just pushes.
			if (stack.Count == 0) return -1;

			SecondOperatorID = stack.Peek ();
			if (stack.Peek () == 0x15) return -1;
			byte[][] PriorityGroups = new byte[][] { new byte[] { 0x13, 0x12 }, 
				new byte[] { 0x14 }, 
				new byte[] { 0x07 }, 
				new byte[] { 5, 6 }, 
				new byte[] { 0x03, 0x04 }, 
				new byte[] { 0x08, 0x0C, 0x0A, 0x0B, 0x0E, 0x09, 0x0D }
			};

			for (int i = 0; i < PriorityGroups.Length; i++) {
				for (int j = 0; j < PriorityGroups[i].Length; j++) {
					if (PriorityGroups[i][j] == FirstOperatorId) PriorityOfFirstOper = i;
				}
			}

			for (int i = 0; i < PriorityGroups.Length; i++) {
				for (int j = 0; j < PriorityGroups[i].Length; j++) {
					if (PriorityGroups[i][j] == SecondOperatorID) PriorityOfSecondOper = i;
				}
			}
			// Example: '+' (group 4) against '*' (group 3) returns 1, so the caller pops '*'
			// first.
			if (PriorityOfFirstOper > PriorityOfSecondOper) return 1;
			else if (PriorityOfFirstOper == PriorityOfSecondOper) return 0;
			else return -1;
		}

		/// <summary>
		/// Pops the right operand first, then the left, and joins them as left, operator, right;
		/// returns 0 because an operator has no payload to skip.
		/// </summary>
		private static int PlaceBinaryOperator (byte OperatorId, Stack<List<byte>> stack) {
			List<byte> RightList = stack.Pop ();
			List<byte> LeftList = stack.Pop ();
			List<byte> Combined = new List<byte> ();

			Combined.AddRange (LeftList.GetRange (0, LeftList.Count));
			Combined.Add (OperatorId);
			Combined.AddRange (RightList.GetRange (0, RightList.Count));
			stack.Push (Combined);
			return 0;
		}

		/// <summary>
		/// Percent follows its operand; unary plus and minus come before it.
		/// </summary>
		private static void PlaceUnaryOperator (byte OperatorId, Stack<List<byte>> stack) {
			List<byte> Operand = stack.Pop ();
			List<byte> Combined = new List<byte> ();

			// 0x14 is the percent token, which Parse also writes after its operand.
			if (OperatorId == 0x14) {
				Combined.AddRange (Operand.GetRange (0, Operand.Count));
				Combined.Add (OperatorId);
			}
			else {
				Combined.Add (OperatorId);
				Combined.AddRange (Operand.GetRange (0, Operand.Count));
			}
			stack.Push (Combined);
		}
		/// <summary>
		/// Copies the token and its payload onto the stack as one operand.
		/// </summary>
		private static int SetOperandInStack (List<byte> RPN, int StartPos, int Length, Stack<List<byte>> stack) {
			List<byte> Operand = RPN.GetRange (StartPos, Length);
			stack.Push (Operand);

			// Returns Length - 1 so that the caller's i plus the loop's increment lands on the
			// next token. Example: tInt with Length 3 returns 2.
			return Length - 1;
		}
		/// <summary>
		/// Builds a call entry: the function token, 0xFE, the arguments in source order separated
		/// by 0xFF, and 0x15 at the end. Example: two arguments give token, FE, arg1, FF, arg2, 15;
		/// none give token, FE, 15.
		/// </summary>
		private static void SetFunctionInStack (List<byte> RPN, int StartPos, int Length, int Count, Stack<List<byte>> stack) {
			List<byte> Call = new List<byte>();
			List<List<byte>> Arguments = new List<List<byte>>();
			Call.AddRange (RPN.GetRange (StartPos, Length));
			Call.Add (0xFE);
			if (Count > 0) {
				for (int i = 0; i < Count; i++) {
					Arguments.Add (stack.Pop ());
				}
				// Arguments are popped last first, so this reverse loop restores their source
				// order.
				for (int j = Count - 1; j >= 0; j--) {
					Call.AddRange (Arguments[j].GetRange (0, Arguments[j].Count));
					Call.Add (0xFF);
				}
				// The trailing separator is turned into the closing bracket.
				Call[Call.Count - 1] = 0x15;
			}
			else Call.Add (0x15);

			stack.Push (Call);
		}

        
		/// <summary>
		/// Returns true on the first tRef3d or tArea3d; other tokens are stepped over by payload
		/// size.
		/// </summary>
		public static bool Find3DRef (byte[] RPN) {
			for (int i = 0; i < RPN.Length; i++) {
				switch (RPN[i]) {
					#region tStr
					case 0x17:
						Int16 StringBytes = (Int16)(RPN [i + 1] << (RPN [i + 2] & 1));
						i = i + StringBytes + 2;
						break;
					#endregion
					#region tAttr
					case 0x19:
						i = i + 3;
						break;
					#endregion
					#region tFunc
					case 0x21:
					case 0x41:
					case 0x61:
						i = i + 2;
						break;
					#endregion
					#region tFuncVar
					case 0x22:
					case 0x42:
					case 0x62:
						i = i + 3;
						break;
					#endregion
					#region TRefA
					case 0x23:
					case 0x43:
					case 0x63:
					case 0x24:
					case 0x44:
					case 0x64:
					case 0x2A:
					case 0x4A:
					case 0x6A:
						i = i + 4;
						break;
					#endregion
					#region RefArea
					case 0x25:
					case 0x45:
					case 0x65:
					case 0x2B:
					case 0x4B:
					case 0x6B:
						i = i + 8;
						break;
					#endregion
					#region tMemArea
					case 0x29:
					case 0x49:
					case 0x69:
						// tMemArea is stepped over whole: 13 plus the loop's increment covers its
						// 14 bytes.
						i = i + 13;
						break;
					#endregion
					#region TRef3dA
					case 0x3A:
					case 0x5A:
					case 0x7A:
					case 0x3B:
					case 0x5B:
					case 0x7B:
						// The scan ends at the first 3D token, so later tokens are never read.
						return true;
					#endregion
					default: break;
				}
			}
			return false;
		}
		#endregion
    }
}
