/*
 * Runs one task at a time and switches tasks with a fade. Update calls the current task, and when
 * that task returns ExitTask the manager counts fadeFrame frames of fade-out, calls End on the old
 * task and Start on the one given to SetNextTask, then counts a fade-in. Tasks draw the fade
 * themselves from GetStatus and GetFadeParam. A null current task makes Update report Exit.
 */
namespace VelvaDex
{
    public class TaskManager
    {
        public TaskManager(TaskBase taskBoot, int fadeFrame)
        {
            taskCurrent = taskBoot;
            status = TaskManagerStatus.FadeIn;
            this.fadeFrame = fadeFrame;

            if (taskBoot != null)
            {
                taskBoot.Start();
            }
        }

        public TaskManagerReturnVal Update()
        {
            TaskReturnVal ret;

            if (taskCurrent != null)
            {
                ret = taskCurrent.Update();
            }
            else
            {
                ret = TaskReturnVal.ExitApp;
            }

            if (ret == TaskReturnVal.ExitTask)
            {
                // An exit during a fade-in mirrors the counter so the fade-out starts at the same
                // darkness. With fadeFrame 30 and 10 fade-in frames done, the counter becomes 20,
                // and GetFadeParam stays at 20/30 instead of jumping.
                if (status == TaskManagerStatus.FadeIn)
                {
                    if (fadeFrameCnt > fadeFrame)
                    {
                        fadeFrameCnt = 0;
                    }
                    else
                    {
                        fadeFrameCnt = fadeFrame - fadeFrameCnt;
                    }
                }
                else
                {
                    fadeFrameCnt = 0;
                }

                status = TaskManagerStatus.FadeOut;
            }

            if (status == TaskManagerStatus.FadeIn)
            {
                if (fadeFrameCnt == fadeFrame)
                {
                    fadeFrameCnt = 0;
                    status = TaskManagerStatus.None;
                }
                else
                {
                    fadeFrameCnt++;
                }
            }
            else if (status == TaskManagerStatus.FadeOut)
            {
                if (fadeFrameCnt == fadeFrame)
                {
                    // The old task ends before the next one starts. If no next task was set,
                    // taskCurrent becomes null and the following Update returns Exit.
                    taskCurrent.End();

                    if (taskNext != null)
                    {
                        taskNext.Start();
                    }
                    taskCurrent = taskNext;
                    taskNext = null;

                    status = TaskManagerStatus.FadeIn;
                    fadeFrameCnt = 0;
                }
                else
                {
                    fadeFrameCnt++;
                }
            }

            if (ret == TaskReturnVal.ExitApp)
            {
                return TaskManagerReturnVal.Exit;
            }

            return TaskManagerReturnVal.None;
        }

        public void Render()
        {
            if (taskCurrent != null)
            {
                taskCurrent.Render();
            }
        }

        public TaskManagerStatus GetStatus()
        {
            return status;
        }

        public float GetFadeParam()
        {
            //フェード状態でないとき
            if (status == TaskManagerStatus.None)
            {
                return 0.0f;
            }

            //フェードフレーム０のとき
            if (fadeFrame == 0)
            {
                // A zero-length fade would divide by zero below, so it reports no darkening.
                return 0.0f;
            }
            
            float v = 0.0f;
            if (status == TaskManagerStatus.FadeIn)
            {
                // During fade-in the value falls from 1 to 0 as the counter rises; during fade-out
                // it rises from 0 to 1.
                v = 1.0f - ((float)fadeFrameCnt / (float)fadeFrame);
            }
            else
            {
                v = (float)fadeFrameCnt / (float)fadeFrame;
            }

            return v;
        }

        public void SetNextTask(TaskBase taskNext)
        {
            this.taskNext = taskNext;
        }

        public void SetFadeFrame(int fadeFrame)
        {
            this.fadeFrame = fadeFrame;
        }

        TaskBase taskCurrent = null;
        TaskBase taskNext = null;

        //フェード
        TaskManagerStatus status = TaskManagerStatus.None;
        int fadeFrame = 0;
        int fadeFrameCnt = 0;
    }
}
