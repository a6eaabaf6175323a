/*
 * Holds the running lessons and advances each lesson's Runner by one MoveNext per frame.
 * StartLesson builds the lesson class by reflection from the guide type's name, starts it and adds
 * it to the list. A lesson ends either when its Runner is exhausted in Update or through
 * CloseLesson.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

namespace UI.Guide
{
    using UnityEngine;

    public class LessonManager : MonoBehaviour
    {
        private List<Lesson> m_runningLessons;

        void Start()
        {
        }

        void Update()
        {
            var lessonsRemoved = new List<Lesson>();

            foreach (var lesson in m_runningLessons)
            {
                lesson.Update();
                // MoveNext returns false once every step has finished.
                bool isEnd = !lesson.Runner.MoveNext();
                if (isEnd)
                {
                    lessonsRemoved.Add(lesson);
                }
            }

            // Removal waits until after the first loop, because changing a List inside its own
            // foreach throws.
            foreach (var lesson in lessonsRemoved)
            {
                m_runningLessons.Remove(lesson);
                lesson.End();
            }
        }

        void Awake()
        {
            m_runningLessons = new List<Lesson>();
        }

        public void StartLesson(UserGuide.GuideType lesson, int step)
        {
            UserGuide.InitGameObject((o) =>
            {

                GameLog.Log("start lesson: " + lesson.ToString());
                // For example, ZHANYI resolves to UI.Guide.Lesson_ZHANYI, which needs a public
                // parameterless constructor.
                string name = "UI.Guide.Lesson_" + lesson.ToString();
                Type type = Type.GetType(name);

                // A request for a type that is already running is ignored, along with its step
                // argument.
                if (m_runningLessons.Find((l) => { return type == l.GetType(); }) != null)
                {
                    return;
                }

                ConstructorInfo constructor = type.GetConstructor(System.Type.EmptyTypes);

                Lesson newLesson = constructor.Invoke(new object[] { }) as Lesson;
                newLesson.Start();
                newLesson.Run(step);
                m_runningLessons.Add(newLesson);
            });
        }

        public void CloseLesson(UserGuide.GuideType lesson)
        {
            GameLog.Log("close lesson: " + lesson.ToString());

            Lesson l = null;
            foreach (var exist in m_runningLessons)
            {
                if (exist.Type == lesson)
                {
                    l = exist;
                    break;
                }
            }

            if (l != null)
            {
                m_runningLessons.Remove(l);
                l.End();
            }

            // The guide is closed even when no lesson of that type was running.
            UserGuide.Instance.Close();
        }
    }
}
