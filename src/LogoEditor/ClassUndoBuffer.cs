/*
 * Keeps up to 20 edit states in a ring, using counters that only grow and are mapped to slots
 * modulo 20. m_FirstIndex marks the oldest kept state, m_UndoIndex is one past the current state,
 * and m_RedoIndex is one past the newest state that redo can reach. The button fields must be
 * assigned before Push or either Get method runs, because those methods set Enabled on them
 * directly.
 */
using Microsoft.VisualBasic;

namespace LogoEditor
{
    class ClassUndoBuffer
    {
        public System.Windows.Forms.ToolStripButton m_UndoButton;
        public System.Windows.Forms.ToolStripButton m_RedoButton;

        private const short c_UndoBufferSize = 20;
        private ClassEditState[] m_UndoBuffer = new ClassEditState[c_UndoBufferSize];
        private int m_FirstIndex ;
        private int m_UndoIndex;
        private int m_RedoIndex;

        public bool HasUndoImage()
        {
            // The current state sits at m_UndoIndex - 1, so undo needs at least one kept state
            // before it.
            return checked(m_UndoIndex - m_FirstIndex) > 1;
        }

        public bool HasRedoImage()
        {
            return m_RedoIndex > m_UndoIndex;
        }

        public ClassEditState GetUndoState()
        { 
            m_UndoIndex = checked(m_UndoIndex - 1);
            // For example, after three pushes m_UndoIndex goes from 3 to 2 and slot 1 (the second
            // state) is returned.
            ClassEditState result = m_UndoBuffer[checked(m_UndoIndex - 1) % c_UndoBufferSize];
            m_UndoButton.Enabled = HasUndoImage();
			m_RedoButton.Enabled = HasRedoImage();

            return result;
        }

        public ClassEditState GetRedoState()
        {
            ClassEditState result = m_UndoBuffer[(m_UndoIndex % c_UndoBufferSize)];
            m_UndoIndex = checked(m_UndoIndex + 1);
            m_UndoButton.Enabled = HasUndoImage();
			m_RedoButton.Enabled = HasRedoImage();

            return result;
        }

        public ClassEditState Push()
        {
            ClassEditState functionReturnValue;
            ClassEditState New = new ClassEditState();

            // Pushing drops any redo states, because m_RedoIndex is pulled back to the new top.
            m_UndoBuffer[(m_UndoIndex % c_UndoBufferSize)] = New;
            functionReturnValue = New;

            m_UndoIndex = checked(m_UndoIndex + 1);
            m_RedoIndex = m_UndoIndex;

            // On the 21st push, m_UndoIndex becomes 21 and m_FirstIndex becomes 1, since slot 0
            // has just been overwritten.
            if (checked(m_UndoIndex - m_FirstIndex) > c_UndoBufferSize)
                m_FirstIndex = checked(m_UndoIndex - c_UndoBufferSize);

            m_UndoButton.Enabled = HasUndoImage();
			m_RedoButton.Enabled = HasRedoImage();

            return  functionReturnValue;
        }


        public void Clear()
        {
            m_FirstIndex = 0;
            m_UndoIndex = 0;
            m_RedoIndex = 0;

            // Release the images held in the buffer.
            int i = 0;
            do
            {
                m_UndoBuffer[i] = null;
                i = checked(i + 1);
            } while (i <= 19);

            if (m_UndoButton is object)
			{
                m_UndoButton.Enabled = false;
				m_RedoButton.Enabled = false;
			}
        }

    }
}
