/*
 * Evaluates arithmetic expressions whose operands are decimal literals or data column names,
 * giving a List<decimal> computed element by element over the column values from
 * AccessToData.GetDataColByName. calculation scans the text into an untyped Stack and collapses
 * each parenthesised group as soon as its ')' arrives, folding unary minus signs through
 * negativeNumber. Each group, and then the remaining top level, goes to OperatorPrecedence, which
 * has GetPostFix and GetOperatorStack build a postfix list from the priorities in operatorPriority
 * and reduces it pair by pair through CalculateResult and the getDeimalResultS overloads.
 * Evaluated values travel as List<decimal> or as a List<object> wrapping one, so many steps test
 * for both shapes. CheckPranteses, validation, validFormat and checkvariables are separate public
 * checks on raw text and do not call calculation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace FarStat.Business
{
    /// <summary>
    /// Holds no fields, so every call works only on its arguments, its locals and what AccessToData
    /// returns.
    /// </summary>
    class Computes
    {
        /// <summary>
        /// Counts '(' and ')' over the whole text and returns true when the two counts match. Their
        /// order is not checked, so ")(" passes while "((" fails; an empty string gives 0 and 0 and
        /// passes.
        /// </summary>
        public bool CheckPranteses(string text)
        {
            int ledCnt = 0, rigCnt = 0;
            char ch;
            foreach (char item in text)
            {
                ch = item;
                if (ch.ToString().Equals("(")) ledCnt++;
                else if (ch.ToString().Equals(")")) rigCnt++;
            }
            if (rigCnt == ledCnt) return true;
            return false;
        }

        /// <summary>
        /// Rejects text holding any character from charList and accepts everything else, an empty
        /// string included. Parentheses, '+', '-', '*', '/', '.', letters, digits and whitespace
        /// are not in the list; '^' is, so a power has to be written as "**".
        /// </summary>
        public bool validation(string text)
        {
            // The comparison and logic operators have no priority in operatorPriority, so an
            // expression with them cannot be evaluated.
            List<char> charList = new List<char>() { '`', '!', '@', '#', '$', '%', '^', '?', ';', ',', '\\', ':', '\'', '"', '{', '}', '[', ']', '<', '>', '=', '~', '&', '|' };
            foreach (char ch in charList)
            {
                if (text.Contains(ch))
                {
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// Compares the whole string exactly against opList, so "**" matches as a token while a run
        /// such as "+-" or a number does not. Parentheses count as operators here, as do symbols
        /// like '&lt;' or '|' that operatorPriority gives no priority.
        /// </summary>
        private bool isOperator(string str)
        {
            List<string> opList = new List<string>() {
                                    "+","-",")","(",
                                     "*","**","&","<",
                                    ">",">=","<=","~",
                                    "=","~=","/","|"
                                    };
            foreach (string ch in opList)
            {
                if (ch.Equals(str))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the element-wise result, or an empty list when the stack does not end as one
        /// list-shaped item; a text that is only "5" or only a column name leaves one string, which
        /// matches neither cast at the end, so the result is empty.
        /// </summary>
        public List<decimal> calculation(string text)
        {

            List<decimal> DecimalList = new List<decimal>();
            List<decimal> firstNumbers = new List<decimal>();
            List<object> popItems = new List<object>();
            // The untyped stack holds strings for tokens and operators, boxed decimals for negated
            // numbers, and List<decimal> or List<object> for evaluated groups, with the newest
            // item on top.
            Stack stack = new Stack();
            string addedStr = "";
            char c;
            string userInput = text.Trim();
            for (int i = 0; i < userInput.Length; i++)
            {

                c = userInput[i];
                int index = text.IndexOf(c);
                // Any character that is neither whitespace nor an operator extends the current
                // token, so digits, '.', letters and '_' build numbers and column names.
                // Whitespace matches neither branch and is dropped without closing the token, so
                // "a b" reads as the single token "ab"; only an operator ends a token.
                if (!isOperator(c.ToString()) && !Char.IsWhiteSpace(c))
                {
                    addedStr += c;

                }
                else if (!Char.IsWhiteSpace(c))
                {
                    if (!addedStr.Equals(""))
                    {
                        // The pending token goes on before the operator so the stack keeps text
                        // order with the latest token on top.
                        stack.Push(addedStr); //add to the stack before the operator
                    }
                    addedStr = "";
                    // A closing parenthesis resolves its group at once: items are popped back to
                    // the matching '(' and replaced by one evaluated item, so later groups and the
                    // final pass see values rather than nested parentheses.
                    if (c.Equals(')'))
                    {
                        // popItems collects the group newest first; for "(2 + 3" it becomes 3, +,
                        // 2, and the '(' that ends the loop is not added. Stack.Pop throws
                        // InvalidOperationException if ')' arrives while the stack is empty.
                        object popItem = stack.Pop();
                        while (!popItem.ToString().Equals("(") && stack.Count > 0)
                        { //Add the popped items that was between this ")" and "(" on a temp list

                            popItems.Add(popItem);
                            popItem = stack.Pop();

                        }
                        popItems = negativeNumber(popItems);//we have to check if this number is Negative in order to get a correct calculation
                        // After sign folding, a one-value group such as "(5)" or "(-5)" is pushed
                        // back as that value; "(-5)" arrives here already folded to the decimal
                        // -5. An item whose text is empty is not pushed.
                        if (popItems.Count == 1)
                        {
                            if(!popItems[0].ToString().Equals("")) stack.Push(popItems[0]);
                            popItems = new List<object>();
                        }
                        else if (popItems.Count == 2)
                        {
                            // Two items with '-' as the later one mean the group opened with a
                            // minus, so the other item is negated according to its shape: a parsed
                            // number, a List<decimal>, the last List<decimal> inside a
                            // List<object>, or else a column name whose values are fetched and
                            // negated.
                            if (popItems[1].ToString().Equals("-"))
                            {
                                decimal resultN = 0;
                                if (decimal.TryParse(popItems[0].ToString(), out resultN))
                                {
                                    stack.Push(-1 * resultN);
                                    popItems = new List<object>();
                                }
                                else if (ISCastableToDecimalList(popItems[0]))
                                {
                                    List<decimal> dList = (List<decimal>)popItems[0];
                                    for (int j = 0; j < dList.Count; j++)
                                    {
                                        // The list is negated in place, so any other holder of
                                        // this same List<decimal> instance sees the changed values
                                        // too.
                                        dList[j] = -1 * dList[j];
                                    }
                                    stack.Push(dList);
                                    popItems = new List<object>();
                                }
                                else if (ISCastableToObjectList(popItems[0]))
                                {
                                    List<object> dList = (List<object>)popItems[0];
                                    List<decimal> newD = new List<decimal>();
                                    // Only the last element survives this loop; a reduced
                                    // OperatorPrecedence result wraps a single List<decimal>, so
                                    // that is the value negated.
                                    foreach (object o in dList)
                                    {
                                        newD = (List<decimal>)o;
                                    }
                                    for (int j = 0; j < newD.Count; j++)
                                    {
                                        newD[j] = -1 * newD[j];
                                    }
                                    stack.Push(newD);

                                    popItems = new List<object>();
                                }
                                else
                                {
                                    // Anything that is neither a number nor a list is taken as a
                                    // column name; Convert.ToDecimal throws FormatException on a
                                    // column entry that is not numeric.
                                    string strCOL = "" + popItems[0];
                                    List<decimal> dList = new List<decimal>();
                                    List<string> list = AccessToData.GetDataColByName(strCOL);
                                    for (int j = 0; j < list.Count; j++)
                                    {
                                        dList.Add(-1 * Convert.ToDecimal(list[j]));
                                    }
                                    stack.Push(dList);
                                    popItems = new List<object>();
                                }


                            }
                        }
                        else
                        {


                            // A group of three or more items, such as "(2 + 3 * 4)", is rebuilt on
                            // divStack in text order with its last token on top, the same layout
                            // the main stack has and the one OperatorPrecedence expects.
                            Stack divStack = new Stack();

                            if (popItems.Count > 0)
                            {
                                for (int j = popItems.Count - 1; j >= 0; j--)
                                {
                                    divStack.Push(popItems[j]);
                                }
                                popItems = new List<object>();

                                Stack tempStack = new Stack();
                                // OperatorPrecedence returns a List<object> normally wrapping one
                                // List<decimal>, and that wrapper goes back on the main stack;
                                // tempStack holds exactly that one item, so the Count test always
                                // passes.
                                tempStack.Push(OperatorPrecedence(divStack));
                                if (tempStack.Count > 0)
                                {
                                    stack.Push(tempStack.Pop());//Push the result back on the stack
                                }
                            }
                        }
                        // popItem is still not a '(' here only when the earlier loop emptied the
                        // stack without meeting one; the block then gathers what is now on the
                        // stack into temp2Stack, stopping at a '(' or the bottom, and replaces it
                        // with one evaluated item.
                        if (!popItem.Equals("("))
                        {
                            Stack temp2Stack = new Stack();
                            popItem = stack.Pop();
                            while (popItem != null && !popItem.Equals("("))
                            {
                                temp2Stack.Push(popItem);
                                if (stack.Count > 0)
                                {
                                    popItem = stack.Pop();
                                }
                                else
                                {
                                    popItem = null;
                                }
                            }
                            stack.Push(OperatorPrecedence(temp2Stack));
                        }
                    }
                    else if (c.Equals('*') && i + 1 < userInput.Length && userInput[i + 1].Equals('*')) { stack.Push("**"); i++; }
                    else if (!Char.IsWhiteSpace(c)) stack.Push(c.ToString());

                }

            }
            if (!addedStr.Equals("")) { stack.Push(addedStr); addedStr = ""; }//Checking for the remaining characters after Traversing the entire text
            // With several items left, the top-level tokens get the same sign folding a group
            // gets: popped newest first into a list, passed through negativeNumber, then pushed
            // back from the end of the list so the last token is on top again before
            // OperatorPrecedence evaluates them.
            if (stack.Count > 1)
            {
                List<object> finalTemp1 = new List<object>();
                while (stack.Count > 0)
                {
                    finalTemp1.Add(stack.Pop());
                }
                finalTemp1 = negativeNumber(finalTemp1);
                for (int i = finalTemp1.Count - 1; i >= 0; i--)
                {
                    stack.Push(finalTemp1[i]);
                }
                Stack finalStack = new Stack();
                // finalStack then holds only the returned List<object>, so the Count == 1 test
                // below sees it.
                finalStack.Push(OperatorPrecedence(stack));
                stack = finalStack;
            }
            // The single remaining item is unwrapped to a List<decimal>, either directly or as the
            // last element of a List<object> wrapper. For "3 - -2" the tokens fold to 3, -, -2,
            // reduce to [5] inside a wrapper, and [5] is returned.
            if (stack.Count == 1)
            {
                object popItem = stack.Pop();
                if (ISCastableToDecimalList(popItem))
                {
                    firstNumbers = (List<decimal>)popItem;
                }
                else if (ISCastableToObjectList(popItem))
                {
                    List<object> tempList2 = (List<object>)popItem;
                    foreach (object o in tempList2)
                    {
                        firstNumbers = (List<decimal>)o;
                    }
                }
            }
            return firstNumbers;
        }

        /// <summary>
        /// Builds a new list in reverse order and leaves the argument untouched; an empty list
        /// gives an empty list.
        /// </summary>
        private List<object> reverseList(List<object> list)
        {

            List<object> reversed = new List<object>();
            for (int i = list.Count - 1; i >= 0; i--)
            {
                reversed.Add(list[i]);
            }

            return reversed;
        }
        /// <summary>
        /// Takes tokens newest first, works on them in text order and returns them newest first
        /// again. A '-' at the very start, or right after another operator, is removed and the
        /// operand after it negated; other tokens are copied. Text order 3, -, -, 2 becomes 3, -,
        /// -2, returned as -2, -, 3.
        /// </summary>
        private List<object> negativeNumber(List<object> popItems)//{-17.84576488981357-292674719959.06=-292674719976.905 }
        {
            // prev holds the last operator copied to tempList and is cleared after every operand,
            // so a non-empty prev means the token just before was an operator.
            string prev = "";
            bool isNegative = false;
            List<object> tempList = new List<object>();
            // Reversing to text order makes "previous" mean the token to the left, which is what
            // sign detection needs.
            popItems = reverseList(popItems);
            for (int i = 0; i < popItems.Count; i++)
            {
                if (isOperator(popItems[i].ToString()))
                {
                    // An operator directly after another operator: a '-' here marks the next
                    // operand negative and is not copied itself.
                    if (!prev.Trim().Equals("") && isOperator(prev))
                    {
                        if (popItems[i].ToString().Equals("-"))
                        {
                            isNegative = true;
                        }
                    }
                    else if (prev.Trim().Equals("") && i == 0 && popItems[i].ToString().Equals("-"))
                    {
                        isNegative = true;
                    }
                    else
                    {
                        tempList.Add(popItems[i]);
                        prev = popItems[i].ToString();


                    }
                }
                else
                {
                    // The pending sign is applied according to the operand's shape, the same four
                    // cases calculation handles for "(-x)", and then cleared.
                    if (isNegative)
                    {
                        decimal resultN = 0;
                        if (decimal.TryParse(popItems[i].ToString(), out resultN))
                        {
                            tempList.Add(-1 * resultN);
                            isNegative = false;
                            prev = "";
                        }
                        else if (ISCastableToDecimalList(popItems[i]))
                        {
                            // Negated in place, so the List<decimal> instance already held
                            // elsewhere changes as well.
                            List<decimal> dList = (List<decimal>)popItems[i];
                            for (int j = 0; j < dList.Count; j++)
                            {
                                dList[j] = -1 * dList[j];
                            }
                            tempList.Add(dList);
                            isNegative = false;
                            prev = "";
                        }
                        else if (ISCastableToObjectList(popItems[i]))
                        {
                            List<object> dList = (List<object>)popItems[i];
                            List<decimal> newD = new List<decimal>();
                            foreach (object o in dList)
                            {
                                newD = (List<decimal>)o;
                            }
                            for (int j = 0; j < newD.Count; j++)
                            {
                                newD[j] = -1 * newD[j];
                            }
                            tempList.Add(newD);
                            isNegative = false;
                            prev = "";

                        }
                        else
                        {
                            // Anything else is a column name; its values are fetched, converted
                            // with Convert.ToDecimal and negated into a new list.
                            string strCOL = "" + popItems[i];
                            List<decimal> dList = new List<decimal>();
                            List<string> list = AccessToData.GetDataColByName(strCOL);
                            for (int j = 0; j < list.Count; j++)
                            {
                                dList.Add(-1 * Convert.ToDecimal(list[j]));
                            }
                            tempList.Add(dList);
                            isNegative = false;
                            prev = "";
                        }
                    }
                    else
                    {
                        // Unsigned operands are copied as they are, whatever their type.
                        tempList.Add(popItems[i]);
                        //operators should not already in the tempList , so we dont need to check for contS
                    }
                    prev = "";
                }
            }
            // Reversed back so the caller receives the same newest-first order it passed in.
            tempList = reverseList(tempList);
            return tempList;
        }

        /// <summary>
        /// True only when chr is '-' and prvChar is a character isOperator accepts, parentheses
        /// among them: '-' after '*' gives true, '-' after '5' gives false.
        /// </summary>
        private bool IsNegativeNumber(char chr, char prvChar)
        {

            string str = chr.ToString();
            if (str.Equals("-") && isOperator(prvChar.ToString()))
            {
                return true;

            }
            return false;
        }

        /// <summary>
        /// Checks how operators follow one another without evaluating anything. Operators other
        /// than ')' are stacked; when any other non-space character arrives, a run of two or more
        /// is checked in pairs from the top, and the text fails unless each pair is "(-", "-(" or
        /// "((" in text order. "5 * -3" fails on *, -, while "5 * (-3)" passes.
        /// </summary>
        public bool validFormat(string text)
        {
            Stack<string> stack = new Stack<string>();
            string lastInput = "";
            string previousLastInput = "";
            for (int i = 0; i < text.Length; i++)
            {
                if (!Char.IsWhiteSpace(text[i]))
                {
                    string curruntChar = text[i] + "";
                    if (isOperator(text[i].ToString()) && !text[i].ToString().Equals(")"))
                    {
                        if (text[i].Equals('*') && i > 0 && text[i - 1].Equals('*')) continue; // the second star of **

                        stack.Push(text[i].ToString());


                    }
                    else
                    {
                        // A single stacked operator needs no check; in a run of odd length the
                        // earliest operator is left unpaired when the loop stops at one item,
                        // which is how the '*' in "5 * (-3)" is passed over.
                        if (stack.Count > 1)
                        {

                            while (stack.Count > 1)
                            {
                                lastInput = stack.Pop();
                                previousLastInput = stack.Pop();
                                if (lastInput.Equals("-") && previousLastInput.Equals("(") || lastInput.Equals("(") && previousLastInput.Equals("-") || lastInput.Equals("(") && previousLastInput.Equals("("))
                                {
                                    lastInput = "";
                                    previousLastInput = "";
                                }
                                else
                                {
                                    if (lastInput.Equals("-") && stack.Count > 0)
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }

                            }
                            stack = new Stack<string>();
                        }
                        else
                        {
                            // The run is cleared whenever an operand character or ')' appears, so
                            // only operators with nothing between them are ever compared.
                            stack = new Stack<string>();
                        }
                    }
                }
            }
            // Operators at the very end are never examined, since no later character triggers the
            // check, so "5 *" returns true.
            return true;
        }

        /// <summary>
        /// Converts the stack to postfix with GetPostFix, then repeatedly takes the leftmost
        /// operator, applies it to the two items before it through CalculateResult, stores the
        /// result where the left operand was and removes the right operand and the operator.
        /// Postfix 2, 3, 4, *, + becomes 2, [12], + and then [14]. The returned list normally holds
        /// one List&lt;decimal&gt;.
        /// </summary>
        private List<object> OperatorPrecedence(Stack stack)//stack is sent in reverse order {20 - (5 * 3) + (2 * 6 - 2 ^ 8)}
        {


            List<object> list = new List<object>();
            List<decimal> DecimalList = new List<decimal>();
            List<operators> newList = new List<operators>();
            list = GetPostFix(stack);
            if (list != null && list.Count > 0)
            {

                while (list.Count > 1)
                {

                    for (int i = 0; i < list.Count; i++)
                    {

                        if (isOperator(list[i].ToString()))
                        {
                            List<object> temp = new List<object>();
                            // temp is ordered right operand, operator, left operand, and
                            // CalculateResult treats popList[2] as the left side, so postfix 10,
                            // 4, - gives 10 - 4 = 6. An operator at index 0 or 1 makes i - 2
                            // negative and the indexer throws ArgumentOutOfRangeException.
                            temp.Add(list[i - 1]);
                            temp.Add(list[i]);
                            temp.Add(list[i - 2]);
                            DecimalList = CalculateResult(temp);
                            // The result is written at i - 2 before removing i and then i - 1, so
                            // each removal happens before the lower index can shift.
                            list[i - 2] = DecimalList;

                            list.RemoveAt(i);
                            list.RemoveAt(i - 1);
                            // Restarting the scan after each reduction is needed because the
                            // removals have shifted every later index.
                            break;
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// True when the object's text parses as a decimal under the current culture; boxed
        /// decimals pass, while lists, whose ToString is their type name, do not.
        /// </summary>
        private bool IsDecimal(object obj)
        {
            decimal number = 0;
            if (decimal.TryParse(obj.ToString(), out number))
            {

                return true;

            }
            return false;

        }

        /// <summary>
        /// Builds a postfix list from a stack whose top is the last token: the stack is emptied
        /// into tempStack so popping yields text order, operands are appended as they come and
        /// operators pass through GetOperatorStack. Operators still held at the end are appended
        /// from the top down. The argument stack is left empty.
        /// </summary>
        private List<object> GetPostFix(Stack stack)
        {
            List<object> postFixlist = new List<object>();
            // Count is read once before popping because it shrinks on each Pop.
            int sizeOfStack = stack.Count;
            Stack tempStack = new Stack();
            for (int i = 0; i < sizeOfStack; i++)
            { //Data transfer purpose only , so that we reverse the stack order again
                tempStack.Push(stack.Pop());
            }
            Stack<operators> operatorStack = new Stack<operators>();//For rearrange purpose , where we need a stack with same priority elements

            decimal temp = 0;
            int size = tempStack.Count;
            for (int i = 0; i < size; i++)
            { //At this point the order is the same as the {displayedstring=text}
                object item = tempStack.Pop();

                // Numbers, boxed decimals and already evaluated lists are kept as they are; a
                // numeric string stays a string and is parsed again in CalculateResult.
                if (decimal.TryParse(item.ToString(), out temp) || ISCastableToDecimalList(item) || ISCastableToObjectList(item))
                {

                    postFixlist.Add(item);
                }
                else if (isOperator(item.ToString()))
                {
                    //Get a Operators list that is sorted in desceding order by property Priority
                    List<operators> list = operatorPriority();
                    // Operators with no entry in operatorPriority, such as '(' or '<', match
                    // nothing here and are left out of the postfix list.
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (list[j].operatorName.Equals(item.ToString()))
                        {
                            operatorStack = GetOperatorStack(list[j], operatorStack, postFixlist);
                            break;
                        }
                    }
                }
                else
                {
                    //It's not a decimal nor a operator, meaning that assume it is a column name
                    List<string> stringlist = AccessToData.GetDataColByName(item.ToString());
                    List<decimal> DecimalList = new List<decimal>();
                    // Column entries that do not parse as decimals are skipped, so this list can
                    // be shorter than the column.
                    foreach (string s in stringlist)
                    {
                        decimal resultN = 0;
                        if (decimal.TryParse(s, out resultN))
                        {
                            DecimalList.Add(resultN);
                        }
                    }
                    postFixlist.Add(DecimalList);
                }


            }
            int sizeOfOpStack = operatorStack.Count;
            // Leftover operators leave in stack order, so a tighter operator pushed later comes
            // out before a looser one under it: for 2 + 3 * 4 the tail is *, then +.
            for (int i = 0; i < sizeOfOpStack; i++)
            {
                postFixlist.Add(operatorStack.Pop().operatorName);
            }
            return postFixlist;
        }


        /// <summary>
        /// Checks that every name in the text is a decimal literal or matches the Name of a row
        /// from AccessToData.GetVariableSView. The text is split on single spaces and non-operator
        /// pieces are joined until a piece that is exactly an operator, so operators count only
        /// when spaced: "a + b" checks a and b, while "a+b" checks the one name "a+b".
        /// </summary>
        public bool checkvariables(string text)
        {
            ObservableCollection<VariableView> list = AccessToData.GetVariableSView();

            string[] operds = text.Split(' ');
            decimal result = 0;
            List<string> nameList = new List<string>();
            string nameVar = "";
            bool ret = true;
            foreach (string item in operds)
            {
                if (!isOperator(item))
                {
                    nameVar += item;

                }
                else
                {
                    // An operator closes the current name even when it is empty, as before the '('
                    // in "( a"; empty names are accepted below.
                    nameList.Add(nameVar);
                    nameVar = "";
                }
            }
            if (!nameVar.Trim().Equals(""))
            {
                nameList.Add(nameVar);
            }

            foreach (string item in nameList)
            {
                bool truNo = false;
                // Empty names and decimal literals pass; any other name needs a match after
                // trimming both sides.
                if (!item.Trim().Equals("") && !decimal.TryParse(item, out result))
                {
                    foreach (VariableView view in list)
                    {
                        if (view.Name.Trim().Equals(item.Trim()))
                        {
                            truNo = true;
                            break;
                        }
                    }
                }
                else
                {
                    truNo = true;
                }
                // Same as ret && truNo: once one name fails the result stays false, though the
                // rest of the list is still scanned.
                ret = !ret ? false : truNo;
            }
            return ret;
        }//{20.69 - (0.56 * 33.32) + (78.41)}
        /// <summary>
        /// Tests by attempting the cast and catching the failure, so only an actual
        /// List&lt;object&gt;, or null, gives true; a List&lt;decimal&gt; is not a
        /// List&lt;object&gt; and gives false.
        /// </summary>
        private bool ISCastableToObjectList(Object popItem)
        {
            try
            {
                List<object> d = (List<object>)popItem;
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// One shunting step for the incoming operator oprs: stacked operators whose priority
        /// number is less than or equal to its own, binding at least as tightly, move to tempList
        /// until one with a larger number is met, which goes back under oprs. Equal numbers also
        /// move, so every operator is left-associative, "**" included: 2 ** 3 ** 2 gives (2 ** 3)
        /// ** 2 = 64. The returned stack is the instance passed in.
        /// </summary>
        private Stack<operators> GetOperatorStack(operators oprs, Stack<operators> operatorstack, List<object> tempList)
        {


            Stack<operators> localStack = operatorstack;

            // A fresh operators object has a null operatorName and stands in when the stack is
            // empty; the null-name tests below keep it from being moved or pushed.
            operators cOper = new operators();
            if (operatorstack.Count > 0)
            {
                cOper = operatorstack.Pop();
                while (cOper != null && cOper.operatorName != null && !cOper.operatorName.Trim().Equals("") && cOper.priority <= oprs.priority)
                {
                    tempList.Add(cOper.operatorName);
                    if (operatorstack.Count > 0)
                    {
                        cOper = operatorstack.Pop();
                    }
                    else
                    {
                        cOper = null;
                    }
                }
            }

            // The looser operator that stopped the loop was already popped, so it is restored
            // here, beneath the new operator.
            if (cOper != null && cOper.operatorName != null && !cOper.operatorName.Trim().Equals("")) localStack.Push(cOper);

            localStack.Push(oprs);

            return localStack;
        }

        /// <summary>
        /// Tests by attempting the cast and catching the failure, so only an actual
        /// List&lt;decimal&gt;, or null, gives true.
        /// </summary>
        private bool ISCastableToDecimalList(object obj)
        {

            try
            {
                List<decimal> cstObj = (List<decimal>)obj;
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Applies popList[1] to the right operand popList[0] and the left operand popList[2],
        /// choosing a getDeimalResultS overload by each operand's shape: a decimal parsed from its
        /// text, a List&lt;decimal&gt;, a List&lt;object&gt; whose last List&lt;decimal&gt; element
        /// is used, or otherwise a column name whose values are fetched. Two plain numbers give a
        /// one-element list.
        /// </summary>
        private List<decimal> CalculateResult(List<object> popList)
        {


            decimal firstNumber = 0, secondNumber = 0;
            List<decimal> Result = new List<decimal>();
            List<decimal> firstDataList = new List<decimal>();
            List<decimal> secondDataList = new List<decimal>();

            string firC = "", secC = "";

            if (decimal.TryParse(popList[0].ToString(), out firstNumber))
            {

                if (decimal.TryParse(popList[2].ToString(), out secondNumber))
                {

                    // getDecimalResult takes the left operand first, so right 4 and left 10 with
                    // '-' give 10 - 4 = 6.
                    Result.Add(getDecimalResult(secondNumber, firstNumber, popList[1].ToString()));
                }
                else if (ISCastableToDecimalList(popList[2]))
                {
                    // Passing false makes the overload compute element op number, which is left op
                    // right here: left [10, 20] and right 4 with '-' give [6, 16].
                    secondDataList = (List<decimal>)popList[2];
                    //by default datas needs to be sent as second param
                    Result = getDeimalResultS(firstNumber, secondDataList, popList[1].ToString(), false);


                }
                else if (ISCastableToObjectList(popList[2]))
                {
                    List<object> dList = (List<object>)popList[2];
                    List<decimal> newD = new List<decimal>();
                    foreach (object o in dList)
                    {
                        if (ISCastableToDecimalList(o))
                        {
                            newD = (List<decimal>)o;
                        }
                    }
                    secondDataList = newD;
                    Result = getDeimalResultS(firstNumber, secondDataList, popList[1].ToString(), false);
                }
                else
                {


                    secC = popList[2].ToString();
                    List<string> stringList2 = AccessToData.GetDataColByName(secC);
                    if (getDeimalResultS(firstNumber, stringList2, popList[1].ToString(), false) != null)
                    {
                        Result = getDeimalResultS(firstNumber, stringList2, popList[1].ToString(), false);
                    }

                }
            }
            else if (ISCastableToDecimalList(popList[0]))
            {
                firstDataList = (List<decimal>)popList[0];
                if (decimal.TryParse(popList[2].ToString(), out secondNumber))
                {
                    // Here the list is the right operand and the number the left, so true computes
                    // number op element: left 10 and right [1, 2] with '-' give [9, 8]. The
                    // overload runs once for the null test and again for the value.
                    if (getDeimalResultS(secondNumber, firstDataList, popList[1].ToString(), true) != null)
                    {
                        Result = getDeimalResultS(secondNumber, firstDataList, popList[1].ToString(), true);
                    }

                }
                else if (ISCastableToDecimalList(popList[2]))
                {
                    secondDataList = (List<decimal>)popList[2];
                    // The left list is passed first, so [10, 20] - [1, 2] gives [9, 18].
                    Result = getDeimalResultS(secondDataList, firstDataList, popList[1].ToString());
                }
                else if (ISCastableToObjectList(popList[2]))
                {
                    List<object> dList = (List<object>)popList[2];
                    List<decimal> newD = new List<decimal>();
                    foreach (object o in dList)
                    {
                        if (ISCastableToDecimalList(o))
                        {
                            newD = (List<decimal>)o;
                        }
                    }
                    secondDataList = newD;
                    Result = getDeimalResultS(secondDataList, firstDataList, popList[1].ToString());
                }
                else
                {//it must be a column name
                    secC = popList[2].ToString();
                    List<string> stringList2 = AccessToData.GetDataColByName(secC);
                    Result = getDeimalResultS(firstDataList, stringList2, popList[1].ToString(), false);

                }

            }
            else if (ISCastableToObjectList(popList[0]))
            {

                // A wrapped result is unwrapped to its last List<decimal> before the same
                // right-hand cases are handled.
                List<object> dList = (List<object>)popList[0];
                List<decimal> newD = new List<decimal>();
                foreach (object o in dList)
                {
                    if (ISCastableToDecimalList(o))
                    {
                        newD = (List<decimal>)o;
                    }
                }
                firstDataList = newD;

                if (decimal.TryParse(popList[2].ToString(), out secondNumber))
                {
                    if (getDeimalResultS(secondNumber, firstDataList, popList[1].ToString(), true) != null)
                    {
                        Result = getDeimalResultS(secondNumber, firstDataList, popList[1].ToString(), true);
                    }
                }
                else if (ISCastableToDecimalList(popList[2]))
                {
                    secondDataList = (List<decimal>)popList[2];
                    Result = getDeimalResultS(secondDataList, firstDataList, popList[1].ToString());

                }
                else if (ISCastableToObjectList(popList[2]))
                {
                    List<object> dList1 = (List<object>)popList[2];
                    List<decimal> newD1 = new List<decimal>();
                    foreach (object o in dList1)
                    {
                        if (ISCastableToDecimalList(o))
                        {
                            newD = (List<decimal>)o;
                        }
                    }
                    secondDataList = newD;
                    Result = getDeimalResultS(secondDataList, firstDataList, popList[1].ToString());
                }


            }
            else
            {
                firC = popList[0].ToString();


                // The right operand is a column name, so its values are fetched as strings and
                // converted inside the overloads.
                List<string> stringList1 = AccessToData.GetDataColByName(firC);



                if (decimal.TryParse(popList[2].ToString(), out secondNumber))
                {

                    if (getDeimalResultS(secondNumber, stringList1, popList[1].ToString(), false) != null)
                    {
                        Result = getDeimalResultS(secondNumber, stringList1, popList[1].ToString(), false);
                    }

                }
                else if (ISCastableToDecimalList(popList[2]))
                {
                    secondDataList = (List<decimal>)popList[2];
                    Result = getDeimalResultS(secondDataList, stringList1, popList[1].ToString(), true);

                }
                else if (ISCastableToObjectList(popList[2]))
                {
                    List<object> dList = (List<object>)popList[2];
                    List<decimal> newD = new List<decimal>();
                    foreach (object o in dList)
                    {
                        if (ISCastableToDecimalList(o))
                        {
                            newD = (List<decimal>)o;
                        }
                    }
                    secondDataList = newD;
                    Result = getDeimalResultS(secondDataList, stringList1, popList[1].ToString(), true);
                }
                else
                {
                    secC = popList[2].ToString();
                    List<string> stringList2 = AccessToData.GetDataColByName(secC);
                    foreach (string s in stringList1)
                    {
                        Result = getDeimalResultS(stringList1, stringList2, popList[1].ToString());
                    }



                }
            }

            return Result;
        }

        /// <summary>
        /// Pairs elements by index over the first list's length, computing left op right. A shorter
        /// second list throws ArgumentOutOfRangeException, except under '/', where the exception is
        /// caught and the elements computed so far are returned; a longer second list has its extra
        /// entries ignored. A zero divisor yields 0, and an unknown or null operator returns null.
        /// </summary>
        private List<decimal> getDeimalResultS(List<decimal> firstDataList, List<decimal> secDataList, string oper)
        {
            List<decimal> Returner = new List<decimal>();
            string op = oper;
            if (op != null)
            {
                switch (op)
                {
                    case "+":
                        for (int i = 0; i < firstDataList.Count; i++) { Returner.Add(firstDataList[i] + secDataList[i]); } return Returner;
                    case "-":
                        for (int i = 0; i < firstDataList.Count; i++) { Returner.Add(firstDataList[i] - secDataList[i]); } return Returner;
                    case "*":
                        for (int i = 0; i < firstDataList.Count; i++) { Returner.Add(firstDataList[i] * secDataList[i]); } return Returner;
                    case "/":
                        try
                        {
                            for (int i = 0; i < firstDataList.Count; i++)
                            {
                                if (secDataList[i] != 0)
                                {
                                    Returner.Add(firstDataList[i] / secDataList[i]);
                                }
                                else Returner.Add(0);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        return Returner;
                    case "**":
                        // Math.Pow works in double; casting back to decimal throws
                        // OverflowException when the result is NaN or outside decimal range, as
                        // with (-8) ** 0.5.
                        for (int i = 0; i < firstDataList.Count; i++) { Returner.Add((decimal)Math.Pow(Convert.ToDouble(firstDataList[i]), Convert.ToDouble(secDataList[i]))); } return Returner;
                    default: return null;
                }
            }
            else
            {
                return null;
            }


        }

        /// <summary>
        /// Same element-wise rules as the decimal-list overload, with both sides converted by
        /// Convert.ToDecimal at each use, which throws FormatException for a non-numeric entry;
        /// under '/' that exception is also caught and the partial result returned.
        /// </summary>
        private List<decimal> getDeimalResultS(List<string> firstDataList, List<string> secDataList, string oper)
        {

            List<decimal> Returner = new List<decimal>();
            string op = oper;
            if (op != null)
            {
                switch (op)
                {
                    case "+":
                        for (int i = 0; i < firstDataList.Count; i++)
                        {
                            Returner.Add(Convert.ToDecimal(firstDataList[i]) + Convert.ToDecimal(secDataList[i]));
                        }
                        return Returner;

                    case "-":
                        for (int i = 0; i < firstDataList.Count; i++)
                        {
                            Returner.Add(Convert.ToDecimal(firstDataList[i]) - Convert.ToDecimal(secDataList[i]));
                        }
                        return Returner;
                    case "*":
                        for (int i = 0; i < firstDataList.Count; i++)
                        {
                            Returner.Add(Convert.ToDecimal(firstDataList[i]) * Convert.ToDecimal(secDataList[i]));
                        }
                        return Returner;
                    case "/":
                        try
                        {
                            for (int i = 0; i < firstDataList.Count; i++)
                            {
                                if (Convert.ToDecimal(secDataList[i]) != 0)
                                {
                                    Returner.Add(Convert.ToDecimal(firstDataList[i]) / Convert.ToDecimal(secDataList[i]));
                                }
                                else Returner.Add(0);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        return Returner;
                    case "**":
                        for (int i = 0; i < firstDataList.Count; i++)
                        {
                            Returner.Add((decimal)Math.Pow(Convert.ToDouble(firstDataList[i]), Convert.ToDouble(secDataList[i])));
                        }
                        return Returner;
                    default: return null;
                }
            }
            else
            {
                return null;
            }


        }
        /// <summary>
        /// Combines one number with every element. '+' and '*' ignore isDecimalFirst; for '-', '/'
        /// and '**' true puts the number on the left and false the element: 2 with [1, 4] under '-'
        /// gives [1, -2] when true and [-1, 2] when false. An empty list gives an empty result.
        /// </summary>
        private List<decimal> getDeimalResultS(decimal firstNumber, List<decimal> DataList, string oper, bool isDecimalFirst)
        {
            List<decimal> Returner = new List<decimal>();
            string op = oper;
            if (op != null)
            {
                switch (op)
                {
                    case "+":
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            Returner.Add(firstNumber + DataList[i]);
                        }
                        return Returner;

                    case "-":
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            if (isDecimalFirst)
                            {
                                Returner.Add(firstNumber - DataList[i]);
                            }
                            else
                            {
                                Returner.Add(DataList[i] - firstNumber);
                            }
                        }
                        return Returner;


                    case "*":
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            Returner.Add(firstNumber * DataList[i]);
                        }
                        return Returner;

                    case "/":
                        try
                        {
                            for (int i = 0; i < DataList.Count; i++)
                            {
                                if (isDecimalFirst)
                                {
                                    if (DataList[i] != 0) Returner.Add(firstNumber / DataList[i]); else Returner.Add(0);
                                }
                                else
                                {
                                    // When the number is the divisor and equals 0, every element
                                    // becomes 0.
                                    if (firstNumber != 0) Returner.Add(DataList[i] / firstNumber); else Returner.Add(0);
                                }
                            }

                        }
                        catch (Exception)
                        {
                        }
                        return Returner;


                    case "**":
                        double a = (double)firstNumber;
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            if (isDecimalFirst)
                            {
                                Returner.Add((decimal)Math.Pow((double)firstNumber, Convert.ToDouble(DataList[i])));
                            }
                            else
                            {
                                Returner.Add((decimal)Math.Pow(Convert.ToDouble(DataList[i]), (double)firstNumber));
                            }
                        }
                        return Returner;

                    default: return null;
                }
            }
            else
            {
                return null;
            }


        }

        /// <summary>
        /// Mirrors the decimal-list overload for column text, converting each entry with
        /// Convert.ToDecimal as it is used; a FormatException from an entry propagates except under
        /// '/', where it is caught and the values so far are returned.
        /// </summary>
        private List<decimal> getDeimalResultS(decimal firstNumber, List<string> DataList, string oper, bool isDecimalFirst)
        {

            List<decimal> Returner = new List<decimal>();
            string op = oper;
            if (op != null)
            {
                switch (op)
                {
                    case "+":
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            Returner.Add(firstNumber + Convert.ToDecimal(DataList[i]));
                        }
                        return Returner;

                    case "-":
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            if (isDecimalFirst)
                            {
                                Returner.Add(firstNumber - Convert.ToDecimal(DataList[i]));
                            }
                            else
                            {
                                Returner.Add(Convert.ToDecimal(DataList[i]) - firstNumber);
                            }
                        }
                        return Returner;
                    case "*":
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            Returner.Add(firstNumber * Convert.ToDecimal(DataList[i]));
                        }
                        return Returner;
                    case "/":
                        try
                        {
                            for (int i = 0; i < DataList.Count; i++)
                            {
                                if (isDecimalFirst)
                                {
                                    if (Convert.ToDecimal(DataList[i]) != 0) Returner.Add(firstNumber / Convert.ToDecimal(DataList[i])); else Returner.Add(0);

                                }
                                else
                                {
                                    if (firstNumber != 0) Returner.Add(Convert.ToDecimal(DataList[i]) / firstNumber); else Returner.Add(0);
                                }
                            }

                        }
                        catch (Exception)
                        {
                        }
                        return Returner;
                    case "**":
                        double a = (double)firstNumber;
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            if (isDecimalFirst)
                            {
                                Returner.Add((decimal)Math.Pow((double)firstNumber, Convert.ToDouble(DataList[i])));
                            }
                            else Returner.Add((decimal)Math.Pow(Convert.ToDouble(DataList[i]), (double)firstNumber));
                        }
                        return Returner;

                    default: return null;
                }
            }
            else
            {
                return null;
            }


        }


        /// <summary>
        /// Pairs decimalList with the column entries by index over the column's length; for '-',
        /// '/' and '**' isDecimalFirst true puts the decimal element on the left and false the
        /// column entry. A decimalList shorter than the column throws ArgumentOutOfRangeException
        /// except under '/'.
        /// </summary>
        private List<decimal> getDeimalResultS(List<decimal> decimalList, List<string> DataList, string oper, bool isDecimalFirst)
        {

            List<decimal> Returner = new List<decimal>();
            string op = oper;
            if (op != null)
            {
                switch (op)
                {
                    case "+":
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            Returner.Add(decimalList[i] + Convert.ToDecimal(DataList[i]));
                        }
                        return Returner;

                    case "-":
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            if (isDecimalFirst)
                            {
                                Returner.Add(decimalList[i] - Convert.ToDecimal(DataList[i]));
                            }
                            else
                            {
                                Returner.Add(Convert.ToDecimal(DataList[i]) - decimalList[i]);
                            }
                        }
                        return Returner;


                    case "*":
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            Returner.Add(decimalList[i] * Convert.ToDecimal(DataList[i]));
                        }
                        return Returner;


                    case "/":
                        try
                        {
                            for (int i = 0; i < DataList.Count; i++)
                            {
                                if (isDecimalFirst)
                                {
                                    if (Convert.ToDecimal(DataList[i]) != 0) Returner.Add(decimalList[i] / Convert.ToDecimal(DataList[i])); else Returner.Add(0);
                                }
                                else
                                {
                                    if (decimalList[i] != 0) Returner.Add(Convert.ToDecimal(DataList[i]) / decimalList[i]); else Returner.Add(0);
                                }
                            }

                        }
                        catch (Exception)
                        {
                        }
                        return Returner;


                    case "**":
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            if (isDecimalFirst)
                            {
                                Returner.Add((decimal)Math.Pow((double)decimalList[i], Convert.ToDouble(DataList[i])));
                            }
                            else
                            {
                                Returner.Add((decimal)Math.Pow(Convert.ToDouble(DataList[i]), (double)decimalList[i]));
                            }
                        }
                        return Returner;

                    default: return null;
                }
            }
            else
            {
                return null;
            }

        }


        /// <summary>
        /// Computes firstNumber op secondNumber for one pair. Division by zero and any unrecognised
        /// or null operator both return 0, so 7 / 0 gives 0; '**' is computed in double and cast
        /// back, throwing OverflowException on NaN or out-of-range results.
        /// </summary>
        private decimal getDecimalResult(decimal firstNumber, decimal secondNumber, string oper)
        {
            double x, y;
            string op = oper;
            if (op != null)
                switch (op)
                {
                    case "+":
                        return firstNumber + secondNumber;
                    case "-":
                        return firstNumber - secondNumber;
                    case "*":
                        return firstNumber * secondNumber;
                    case "/":
                        if (secondNumber != 0) return firstNumber / secondNumber; return 0;


                    case "**":
                        x = (double)firstNumber;
                        y = (double)secondNumber;
                        return (decimal)Math.Pow(x, y);


                    default: return 0;
                }
            else
            {
                return 0;
            }
        }



        /// <summary>
        /// Pairs an operator's text with its priority number; a default instance has a null name,
        /// which GetOperatorStack treats as no operator at all.
        /// </summary>
        private class operators
        {
            public string operatorName;
            public int priority;

            public operators()
            {

            }
        }


        /// <summary>
        /// Builds a fresh list on each call, where a smaller number binds tighter: "**" (1), then
        /// '*' and '/' (2), then '+' and '-' (3). Only these five operators get a priority.
        /// </summary>
        private List<operators> operatorPriority()
        {
            List<operators> priorityOrderedList = new List<operators>();
            operators o = new operators();
            o.operatorName = "**";
            o.priority = 1;
            priorityOrderedList.Add(o);

            o = new operators();
            o.operatorName = "*";
            o.priority = 2;
            priorityOrderedList.Add(o);

            o = new operators();
            o.operatorName = "/";
            o.priority = 2;
            priorityOrderedList.Add(o);

            o = new operators();
            o.operatorName = "+";
            o.priority = 3;
            priorityOrderedList.Add(o);

            o = new operators();
            o.operatorName = "-";
            o.priority = 3;
            priorityOrderedList.Add(o);

            return priorityOrderedList;
        }

    }
}
